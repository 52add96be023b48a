/*
 * Status plus the user's registrations, kept as plain strings in a list that starts empty.
 */
using CalraRa.Models;
using System.Collections.Generic;

namespace CalraRa.ResponseModels
{
    public class CustomerVrnResponse
    {
        public RCResponse status { get; set; }

        public List<string> vrns { get; set; }
        public CustomerVrnResponse()
        {
            status = new RCResponse();
            vrns = new List<string>();
        }
    }
}
