/*
 * Tallies how often each distinct string occurs: AddOrUpdate increments an existing entry's Count
 * or appends a new entry with Count 1.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace LORRIRIA.UsageStatistics
{
	public class ItemVote
	{
		[XmlAttribute("Name")]
		public string Name { get; set; }

		[XmlAttribute("Count")]
		public int Count { get; set; }
	}

	public class ItemVoter : List<ItemVote>
	{
		public void AddOrUpdate(string item)
		{
			// Linear search with exact, case-sensitive string equality, so "K" and "k" become
			// separate entries.
			var vote = this.FirstOrDefault(a => a.Name == item);
			if (vote != null)
			{
				vote.Count++;
			}
			else
			{
				this.Add(new ItemVote { Name = item, Count = 1 });
			}
		}
	}
}
