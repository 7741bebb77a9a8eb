/*
 * Defines two shapes whose properties are all nullable: a command request with an id, parameter,
 * sub-parameter, option and untyped payload, and a result carrying status, command, kind, error
 * and payload.
 */
namespace RensaTix
{

    public partial class CommandParamData
    {

        public string? Guid { get; set; }

        public string? CommandParam { get; set; }

        public string? CommandSubParam { get; set; }

        public string? CommandParamOption { get; set; }

        public object? Data { get; set; }

    }

    public class CommonReturnResult
    {
        public string? Status { get; set; }
        public string? Command { get; set; }
        public string? Kind { get; set; }
        public string? Error { get; set; }
        public object? Data { get; set; }
    }    

}
