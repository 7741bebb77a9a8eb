/*
 * Plain holder for a coordinate pair with a name and identifier.
 */
namespace RensaTix.ViewModel
{
    public class GPSData
    {
        public double lat{get;set;}
        public double lng { get;set;}
        public string name { get; set; }
        public string guid { get;set;}
    }
}
