/*
 * Holds an Info total and an unread count that may be null.
 */
namespace Misarex.BL;
public class InfoCounters
    {
        public int InfoCount { get; set; }
        public int? UnreadCount { get; set; }

        public InfoCounters()
        {
        }
    }
