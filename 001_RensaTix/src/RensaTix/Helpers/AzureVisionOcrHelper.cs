/*
 * Extracts printed text from an image file with the Azure AI Vision image analysis service. One
 * lazily created instance holds a single ImageAnalysisClient built from a fixed endpoint and key.
 * ReadTextFromImageFileAsync streams the file to the Read feature and flattens the recognised
 * blocks, lines and words into one string.
 */
using Azure.AI.Vision.ImageAnalysis;

namespace RensaTix.Helpers
{
    public sealed class AzureVisionOcrHelper
    {

        private ImageAnalysisClient? _client;
       
        /// <summary>
        /// Lazy&lt;T&gt; in its default mode runs the private constructor only once, on the first
        /// access to Instance, even when several threads ask at the same time.
        /// </summary>
        private static readonly Lazy<AzureVisionOcrHelper> instanceHolder =
          new Lazy<AzureVisionOcrHelper>(() => new AzureVisionOcrHelper());

        public static AzureVisionOcrHelper Instance
        {
            get
            {
                return instanceHolder.Value;
            }
        }

        private AzureVisionOcrHelper()
        {
           
            var endpoint = new Uri("https://vision.example/");

            var credential = new Azure.AzureKeyCredential("<vision-api-key>");
         
            _client = new ImageAnalysisClient(endpoint, credential);
        }


        public async Task<string> ReadTextFromImageFileAsync(string file)           
        {
            try
            {
                 using var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read);
              
              // AnalyzeAsync is awaited, so the calling thread is free while the service replies.
              var analysisResult = (await _client.AnalyzeAsync(                  
                    BinaryData.FromStream(stream),
                    VisualFeatures.Read)).Value;

                // Extraire les mots détectés
                var builder = new System.Text.StringBuilder();
                foreach (var block in analysisResult.Read.Blocks)
                {
                    foreach (var line in block.Lines)
                    {
                        foreach (var word in line.Words)
                        {
                            // Words on the same line are separated by a single space.
                            if (builder.Length > 0 && builder[builder.Length - 1] != '\n')
                                builder.Append(' ');
                            builder.Append(word.Text);

                        }
                        // Each recognised line ends with CRLF, so the last character is then '\n'
                        // and the space check adds no space before the next word; lines "Hello
                        // world" and "Bye" give "Hello world\r\nBye\r\n".
                        builder.Append("\r\n");
                    }
                }

                return builder.ToString();
            }
            catch (Exception ex)
            {

                // Any failure, such as a missing file or a service error, comes back as text
                // starting with "Error: " instead of as an exception.
                return "Error: " + ex.Message;


            }



        }
    }
}
