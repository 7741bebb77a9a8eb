/*
 * Plain message record with only string fields, holding a command, its payload and routing
 * details; it has no logic, so callers set and check every value.
 */
namespace PELTAVIAAgent.PELTAVIAData
{


    public class PELTAVIAAgentData
    {
        public string Status { get; set; } // 狀態 "done" and "Processing"
        public string Command { get; set; } // 命令 "Query"
        public string CommandParam { get; set; }

        public string Data { get; set; }

        public string To { get; set; }

        public string From { get; set; }

        public string PELTAVIADataKind { get; set; } // Text/Audio/Image/Video

        public string PELTAVIADataGuid { get; set; }


    }

}
