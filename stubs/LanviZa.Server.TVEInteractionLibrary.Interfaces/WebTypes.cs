// Stand-in for the LanviZa TV server's contract library: the data types, with the members that QuickEPG reads.
namespace LanviZa.Server.TVEInteractionLibrary.Interfaces
{
    using System;
    using System.Runtime.Serialization;

    [DataContract]
    public class WebChannelGroup
    {
        [DataMember] public int IdGroup { get; set; }
        [DataMember] public string GroupName { get; set; }
    }

    [DataContract]
    public class WebChannelBasic
    {
        [DataMember] public int IdChannel { get; set; }
        [DataMember] public string DisplayName { get; set; }
    }

    [DataContract]
    public class WebProgramBasic
    {
        [DataMember] public int IdProgram { get; set; }
        [DataMember] public int IdChannel { get; set; }
        [DataMember] public string Title { get; set; }
        [DataMember] public string Description { get; set; }
        [DataMember] public DateTime StartTime { get; set; }
        [DataMember] public DateTime EndTime { get; set; }
        [DataMember] public bool IsScheduled { get; set; }
    }

    [DataContract]
    public class WebSchedule
    {
        [DataMember] public int IdChannel { get; set; }
        [DataMember] public string Title { get; set; }
        [DataMember] public DateTime StartTime { get; set; }
        [DataMember] public DateTime EndTime { get; set; }
    }
}
