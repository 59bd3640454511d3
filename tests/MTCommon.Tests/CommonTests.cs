using System;
using System.ComponentModel;
using System.Linq;
using MTCommon.Extensions;
using Xunit;

// Mono can deadlock loading assemblies on several test threads at once: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MTCommon.Tests
{
    public class CommonTests
    {
        /// <summary>
        /// Resource type for LocalizableDescription. The key names the static property that is
        /// read.
        /// </summary>
        public static class FakeRes
        {
            public static string Hot => "Hot text";
        }

        private enum Sample
        {
            [LocalizableDescription("Hot", typeof(FakeRes))]
            Hot,
            /// <summary>
            /// No property on FakeRes has this key.
            /// </summary>
            [LocalizableDescription("Missing", typeof(FakeRes))]
            Missing,
            [Description("Plain text")]
            Plain,
            Bare
        }

        [Fact]
        public void GetDescriptionReadsResourcesThenDescriptionThenName()
        {
            Assert.Equal("Hot text", Sample.Hot.GetDescription());
            Assert.Equal("Missing", Sample.Missing.GetDescription());
            Assert.Equal("Plain text", Sample.Plain.GetDescription());
            Assert.Equal("Bare", Sample.Bare.GetDescription());
        }

        [Fact]
        public void StringRules()
        {
            Assert.True("12345".IsNumber());
            Assert.False("12a45".IsNumber());
            // An empty string isn't a number.
            Assert.False("".IsNumber());
            // U+200B is a format character that char.IsWhiteSpace rejects, but the extended check
            // accepts it.
            Assert.True('\u200B'.IsWhiteSpaceExtended());
            Assert.True(' '.IsWhiteSpaceExtended());
            Assert.False('x'.IsWhiteSpaceExtended());
        }

        [Fact]
        public void SequenceRules()
        {
            // The first element for each key is kept, in order, so "a2" is dropped.
            Assert.Equal(new[] { "a1", "b1" }, new[] { "a1", "b1", "a2" }.DistinctBy(s => s[0]).ToArray());
            Assert.True(new[] { 3, 3, 3 }.AllElementsEqualC());
            Assert.False(new[] { 3, 4 }.AllElementsEqualC());
            // The check matches the type itself and its subclasses, never a base class.
            Assert.True(typeof(ArgumentNullException).IsClassOrSubclassOf(typeof(ArgumentException)));
            Assert.True(typeof(ArgumentException).IsClassOrSubclassOf(typeof(ArgumentException)));
            Assert.False(typeof(ArgumentException).IsClassOrSubclassOf(typeof(ArgumentNullException)));
        }
    }
}
