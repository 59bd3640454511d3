using System.Collections;
using System.Collections.Generic;
using LORRIRIA.Reports.Grid;
using Xunit;

namespace LORRIRIA.Tests
{
    /// <summary>
    /// The audit trail's printed pages show their rows through a NotifyingFakeList, a window over the
    /// entries that a list view reads by index.
    /// </summary>
    public class AuditTrailPageTests
    {
        [Fact]
        public void APageFindsItsOwnRowsByTheirPlaceOnThePageAndNoOthers()
        {
            var entries = new List<string> { "Started", "Logged in", "Downloaded", "Printed" };
            IList page = new NotifyingFakeList<string>(entries, 1, 3);

            Assert.Equal("Downloaded", page[page.IndexOf("Downloaded")]);
            Assert.Equal(-1, page.IndexOf("Printed"));
            Assert.Equal(-1, page.IndexOf("Missing"));
        }
    }
}
