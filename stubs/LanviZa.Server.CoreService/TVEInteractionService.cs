// Stand-in for the LanviZa TV server's CoreService: answers ITVEInteraction from guide.txt and keeps the schedules in memory.
namespace LanviZa.Server.CoreService
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.ServiceModel;
    using LanviZa.Server.TVEInteractionLibrary.Interfaces;

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class TVEInteractionService : ITVEInteraction
    {
        // A programme's id is its day, counted from Epoch, times IdsPerDay plus its index in the guide's day.
        private const int IdsPerDay = 1000;
        private static readonly DateTime Epoch = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Local);

        private readonly List<WebChannelGroup> groups = new List<WebChannelGroup>();
        private readonly Dictionary<int, List<WebChannelBasic>> channelsOfGroup = new Dictionary<int, List<WebChannelBasic>>();
        private readonly List<WebProgramBasic> day = new List<WebProgramBasic>(); // the guide's programmes, laid out on Epoch
        private readonly List<WebSchedule> schedules = new List<WebSchedule>();

        public TVEInteractionService(string[] guide)
        {
            foreach (string line in guide)
            {
                string[] fields = line.Split('|');
                switch (fields[0])
                {
                    case "group":
                        groups.Add(new WebChannelGroup { IdGroup = int.Parse(fields[1]), GroupName = fields[2] });
                        channelsOfGroup[int.Parse(fields[1])] = new List<WebChannelBasic>();
                        break;
                    case "channel":
                        WebChannelBasic channel = new WebChannelBasic { IdChannel = int.Parse(fields[1]), DisplayName = fields[2] };
                        foreach (string group in fields[3].Split(','))
                            channelsOfGroup[int.Parse(group)].Add(channel);
                        break;
                    case "programme":
                        DateTime start = Epoch.Add(TimeSpan.Parse(fields[2], CultureInfo.InvariantCulture));
                        day.Add(new WebProgramBasic { IdChannel = int.Parse(fields[1]), StartTime = start, Title = fields[3], Description = fields[4] });
                        break;
                }
            }

            // A programme runs until the channel's next one; the last of the day until the first of the next day.
            for (int i = 0; i < day.Count; i++)
            {
                WebProgramBasic next = day.Skip(i + 1).FirstOrDefault(p => p.IdChannel == day[i].IdChannel);
                day[i].EndTime = next != null ? next.StartTime : day.First(p => p.IdChannel == day[i].IdChannel).StartTime.AddDays(1);
            }
        }

        public List<WebChannelGroup> GetGroups()
        {
            return groups;
        }

        public List<WebChannelBasic> GetChannelsBasic(int groupId)
        {
            List<WebChannelBasic> channels;
            return channelsOfGroup.TryGetValue(groupId, out channels) ? channels : new List<WebChannelBasic>();
        }

        public List<WebProgramBasic> GetProgramsBasicForChannel(int channelId, DateTime startTime, DateTime endTime)
        {
            List<WebProgramBasic> programs = new List<WebProgramBasic>();
            for (int dayNumber = DayNumber(startTime) - 1; dayNumber <= DayNumber(endTime); dayNumber++)
            {
                for (int i = 0; i < day.Count; i++)
                {
                    if (day[i].IdChannel != channelId)
                        continue;
                    WebProgramBasic program = GetProgram(dayNumber * IdsPerDay + i);
                    if (program.StartTime < endTime && program.EndTime > startTime)
                        programs.Add(program);
                }
            }
            return programs;
        }

        public void AddScheduleDetailed(int channelId, string title, DateTime startTime, DateTime endTime, int scheduleType, int preRecordInterval, int postRecordInterval, string directory, int priority)
        {
            schedules.Add(new WebSchedule { IdChannel = channelId, Title = title, StartTime = startTime, EndTime = endTime });
            Console.WriteLine("Schedule added: channel {0}, {1:g} - {2:t}, {3}", channelId, startTime, endTime, title);
        }

        public void CancelSchedule(int programId)
        {
            WebProgramBasic program = GetProgram(programId);
            int removed = schedules.RemoveAll(schedule => Covers(schedule, program));
            Console.WriteLine("Schedule cancelled: programme {0}, {1} ({2} removed)", programId, program.Title, removed);
        }

        public List<WebSchedule> GetSchedules()
        {
            return schedules;
        }

        private static int DayNumber(DateTime time)
        {
            return (int)(time.Date - Epoch).TotalDays;
        }

        private static bool Covers(WebSchedule schedule, WebProgramBasic program)
        {
            return schedule.IdChannel == program.IdChannel && schedule.StartTime <= program.StartTime && schedule.EndTime >= program.EndTime;
        }

        private WebProgramBasic GetProgram(int programId)
        {
            WebProgramBasic template = day[programId % IdsPerDay];
            int dayNumber = programId / IdsPerDay;
            WebProgramBasic program = new WebProgramBasic
            {
                IdProgram = programId,
                IdChannel = template.IdChannel,
                Title = template.Title,
                Description = template.Description,
                StartTime = template.StartTime.AddDays(dayNumber),
                EndTime = template.EndTime.AddDays(dayNumber),
            };
            program.IsScheduled = schedules.Any(schedule => Covers(schedule, program));
            return program;
        }
    }
}
