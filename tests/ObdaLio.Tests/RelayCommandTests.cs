using System;
using ObdaLio.Helpers;
using Xunit;

namespace ObdaLio.Tests
{
    public class RelayCommandTests
    {
        [Fact]
        public void ExecuteRunsTheActionWithTheParameter()
        {
            object received = null;
            var command = new RelayCommand(p => received = p);
            command.Execute("owner");
            Assert.Equal("owner", received);
        }

        [Fact]
        public void CanExecuteAnswersFromThePredicateAndIsTrueWithoutOne()
        {
            // The predicate casts its parameter to int, so a non-int parameter throws
            // InvalidCastException.
            var guarded = new RelayCommand(p => { }, p => (int)p > 0);
            Assert.True(guarded.CanExecute(1));
            Assert.False(guarded.CanExecute(0));
            // With no predicate, CanExecute is true even for a null parameter.
            Assert.True(new RelayCommand(p => { }).CanExecute(null));
        }

        [Fact]
        public void AMissingActionIsRefused()
        {
            // A null action is refused in the constructor, before any Execute.
            Assert.Throws<ArgumentNullException>(() => new RelayCommand(null, p => true));
        }
    }
}
