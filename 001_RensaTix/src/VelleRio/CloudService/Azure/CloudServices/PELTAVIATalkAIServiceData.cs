/*
 * Carries a status, an event name with its parameter, and an optional DataItem payload as settable
 * properties.
 */
using DravaRen.Data;


namespace VelleRio.CloudService.Azure.CloudServices
{
    public class PELTAVIATalkAIServiceData
    {
        public string? Status { get; set; }
        public string? Event { get; set; }
        public string? EventParam { get; set; }
        public DataItem? Data { get; set; }      
    }
}
