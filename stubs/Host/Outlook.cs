// Stand-in for Outlook, a host program that is not rebuilt here. CreateObject("Outlook.Application")
// finds it by its ProgId. It holds only the folders and appointments its caller puts in, and has
// only the object-model members that the calendar importer calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace OutlookStandIn
{
    [ProgId("Outlook.Application")]
    public class OutlookApplication
    {
        /// <summary>The folders of the one session; callers put theirs in.</summary>
        public static List<MAPIFolder> SessionFolders { get; } = new List<MAPIFolder>();

        /// <summary>The application serves as its own MAPI session here.</summary>
        public OutlookApplication GetNamespace(string type) => this;

        public List<MAPIFolder> Folders => SessionFolders;

        public MAPIFolder GetFolderFromID(string entryId)
        {
            return Find(SessionFolders, entryId) ?? throw new COMException("The folder " + entryId + " was not found.");
        }

        private static MAPIFolder Find(IEnumerable<MAPIFolder> folders, string entryId)
        {
            return folders.Select(f => f.EntryID == entryId ? f : Find(f.Folders, entryId)).FirstOrDefault(f => f != null);
        }
    }

    public class MAPIFolder
    {
        public const int MailItemType = 0;
        public const int AppointmentItemType = 1;

        public MAPIFolder(string name, int defaultItemType)
        {
            Name = name;
            DefaultItemType = defaultItemType;
        }

        public string Name { get; }
        public int DefaultItemType { get; }
        public string EntryID { get; } = Guid.NewGuid().ToString("N");
        public List<MAPIFolder> Folders { get; } = new List<MAPIFolder>();
        public Items Items { get; } = new Items(new List<AppointmentItem>());
    }

    public class AppointmentItem
    {
        public string Subject { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public string Categories { get; set; }

        /// <summary>A recurring appointment happens on this many days in a row.</summary>
        public int Occurrences { get; set; } = 1;
    }

    public class Items : IEnumerable<AppointmentItem>
    {
        private static readonly Regex Condition = new Regex(@"\[(\w+)\]\s*(<=|>=|<|>|=)\s*'([^']*)'");
        private readonly List<AppointmentItem> items;

        public Items(List<AppointmentItem> items)
        {
            this.items = items;
        }

        /// <summary>When set, Restrict yields each occurrence of a recurring appointment.</summary>
        public bool IncludeRecurrences { get; set; }

        public void Add(AppointmentItem item) => items.Add(item);

        public void Sort(string property)
        {
            items.Sort((a, b) => ((IComparable)Value(a, property)).CompareTo(Value(b, property)));
        }

        /// <summary>Keeps the items that meet every "[Property] op 'value'" condition of the filter.</summary>
        public Items Restrict(string filter)
        {
            var candidates = IncludeRecurrences ? items.SelectMany(Occurrences) : items;
            var conditions = Condition.Matches(filter).Cast<Match>().ToList();
            return new Items(candidates.Where(item => conditions.All(c => Meets(item, c))).ToList());
        }

        public IEnumerator<AppointmentItem> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private static IEnumerable<AppointmentItem> Occurrences(AppointmentItem item)
        {
            return Enumerable.Range(0, item.Occurrences).Select(day => new AppointmentItem
            {
                Subject = item.Subject,
                Start = item.Start.AddDays(day),
                End = item.End.AddDays(day),
                Categories = item.Categories
            });
        }

        private static bool Meets(AppointmentItem item, Match condition)
        {
            var order = ((IComparable)Value(item, condition.Groups[1].Value)).CompareTo(DateTime.Parse(condition.Groups[3].Value));
            switch (condition.Groups[2].Value)
            {
                case "<": return order < 0;
                case "<=": return order <= 0;
                case ">": return order > 0;
                case ">=": return order >= 0;
                default: return order == 0;
            }
        }

        private static object Value(AppointmentItem item, string property)
        {
            return typeof(AppointmentItem).GetProperty(property.Trim('[', ']')).GetValue(item);
        }
    }
}
