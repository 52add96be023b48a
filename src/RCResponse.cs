namespace CalraRa
{
    public class RCResponse
    {
        /// <summary>
        /// A return response model to return the RC and Response and to determine success
        /// </summary>
        public RCResponse()
        {
            // A newly built response reads as a failure until something sets it otherwise.
            rc = -1; // i.e. we assume failure first
            response = "";
            success = false;
        }

        /// <summary>
        /// A constructor for returning with a RC value and returning the result, which is normally 0 as in RC 0
        /// </summary>
        /// <param name="_rc"></param>
        /// <param name="_response"></param>
        public RCResponse(int _rc, string _response)
        {
            rc = _rc;
            response = _response;
            // Success is derived only from the code: 0 is success, any other value, positive or
            // negative, is failure.
            success = rc == 0;
        }

        public RCResponse(bool _success)
        {
            success = _success;
            response = "";
            // Keeps rc consistent with success, so code that tests either field gets the same
            // answer.
            if (success) { rc = 0; }
            else { rc = -1; }
        }

        public int rc { get; set; }

        public string response { get; set; }

        public bool success { get; set; }
    }
}
