using System.Runtime.Serialization;
using PRIRONOR.Cloud.Common;
using Xunit;

namespace PRIRONORCloudCommon.Tests
{
    public class JsonUtilTests
    {
        [DataContract]
        public class Sample
        {
            [DataMember] public string Name { get; set; }
            [DataMember] public int Count { get; set; }
        }

        [Fact]
        public void SerializeThenDeserializeGivesTheSameValues()
        {
            string json = JsonUtil.Serialize(new Sample { Name = "logger", Count = 3 });
            // Member names are written as declared, with no change of case.
            Assert.Contains("\"Name\":\"logger\"", json);
            Sample back = JsonUtil.Deserialize<Sample>(json);
            Assert.Equal("logger", back.Name);
            Assert.Equal(3, back.Count);
        }

        [Fact]
        public void DeserializeOfMalformedTextGivesDefault()
        {
            // Malformed text gives default(T), null for a class, rather than throwing.
            Assert.Null(JsonUtil.Deserialize<Sample>("{not json"));
        }
    }
}
