using System;
using Newtonsoft.Json;

namespace DocPortalExt.Handlers
{
    /// <summary>
    /// Risposta JSON dell'upload di un file: success e messaggio d'errore
    /// </summary>
    public class FileUploadResponse
    {
        [JsonProperty("success")]
        public bool Success { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        public static FileUploadResponse SuccessResponse()
        {
            return new FileUploadResponse { Success = true };
        }

        public static FileUploadResponse FailureResponse(Exception error = null)
        {
            return new FileUploadResponse { Success = false, Message = error != null ? error.Message : "" };
        }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
