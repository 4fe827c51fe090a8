/*
 * Holds a list of wrapped items and a TotalCount set separately, not derived from Items.
 */
using System.Collections.Generic;

namespace SymeNia.Models
{
    public class AllStuffsResultDto
    {
        public int TotalCount { get; set; }
        public List<StuffWrapperDto> Items { get; set; }
    }
}
