/*
 * Email request with an address, subject and message. The parameterless constructor sets empty
 * strings; the three-argument one copies the values as given, nulls included.
 */
namespace CalraRa.RequestModels
{
    public class SendEmailRequest
    {
        public string email { get; set; }
        public string subject { get; set; }
        public string message { get; set; }
        public SendEmailRequest()
        {
            email = "";
            subject = "";
            message = "";
        }

        public SendEmailRequest(string _email, string _subject, string _message)
        {
            email = _email;
            subject = _subject;
            message = _message;
        }
    }
}
