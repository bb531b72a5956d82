// Stand-in for the LanviZa TV server's contract library: the service contract, with the operations that QuickEPG calls.
namespace LanviZa.Server.TVEInteractionLibrary.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;

    [ServiceContract]
    public interface ITVEInteraction
    {
        [OperationContract]
        List<WebChannelGroup> GetGroups();

        [OperationContract]
        List<WebChannelBasic> GetChannelsBasic(int groupId);

        [OperationContract]
        List<WebProgramBasic> GetProgramsBasicForChannel(int channelId, DateTime startTime, DateTime endTime);

        [OperationContract]
        void AddScheduleDetailed(int channelId, string title, DateTime startTime, DateTime endTime, int scheduleType, int preRecordInterval, int postRecordInterval, string directory, int priority);

        [OperationContract]
        void CancelSchedule(int programId);

        [OperationContract]
        List<WebSchedule> GetSchedules();
    }
}
