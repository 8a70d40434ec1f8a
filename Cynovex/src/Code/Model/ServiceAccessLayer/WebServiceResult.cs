using System;

namespace Cynovex.Code.Model.ServiceAccessLayer
{
    /// <summary>
    /// The answer of one CynovexWebService call: Success for a 2xx answer, StatusCode (0 when the
    /// server could not be reached; 401 = not signed in or the session expired), the server's message
    /// and the data of a successful call.
    /// </summary>
    public class WebServiceResult<T>
    {
        public bool Success { get; set; }
        public int StatusCode { get; set; }
        public string Message { get; set; }
        public T Data { get; set; }

        public bool IsUnauthorized
        {
            get { return StatusCode == 401; }
        }
    }
}
