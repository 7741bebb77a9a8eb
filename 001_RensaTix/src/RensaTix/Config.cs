/*
 * Holds static, writable settings for an API key and backend endpoint.
 */
namespace RensaTix
{

    public static class Config
    {
        public static string ApiKey = "YOUR_API_KEY";
        public static string BackendServiceEndpoint = "https://backend.example/";
    }
}
