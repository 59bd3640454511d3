/*
 * Counts votes per item name: AddOrUpdate raises the matching entry's count or appends a new entry
 * with a count of one.
 */
using System.Collections.Generic;
using System.Linq;

namespace LORRIRIA.UsageStatistics
{
    public class ItemVoter : List<ItemVote>
    {
        public void AddOrUpdate(string item)
        {
            // The match uses exact, case-sensitive string equality.
            var vote = this.FirstOrDefault(a => a.Name == item);
            if (vote != null)
            {
                vote.Count++;
                return;
            }
            Add(new ItemVote()
            {
                Name = item,
                Count = 1
            });
        }
    }
}
