/*
 * Status plus the stored cards list, which starts empty, so looping over it needs no null check.
 */
using System.Collections.Generic;
using CalraRa.Models;

namespace CalraRa.ResponseModels
{
    public class StoredCardsResponse
    {
        public RCResponse status { get; set; }
        public List<StoredCard> storedCards { get; set; }
        public StoredCardsResponse()
        {
            status = new RCResponse();
            storedCards = new List<StoredCard>();
        }
    }
}
