/*
 * A plain holder of settable string and object values, with no logic or checks of its own.
 */
namespace RensaTix
{
    public partial class ShellShareData {
        public string Guid { get; set; }
        public string Kind {get;set;}
        public string Param {get;set;}
        public string SelectedParam { get; set; }
        public string ParamExt { get; set; }
        public string DataKind { get;set;}
        /// <summary>
        /// Data and SelectedData are typed as object, so readers must cast them.
        /// </summary>
        public object Data {get;set;}
        public object SelectedData { get; set; }
        public string Option {get;set;}
    }

}
