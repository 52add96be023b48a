/*
 * Carries payment requests, either for an amount or for storing a user's new card, each with a
 * ReturnURI holding success, fail and cancel addresses. It also holds a stored card's id and
 * masked number.
 */
namespace CalraRa.Models
{
	public class PaymentRequestDetails
	{
		public decimal amount { get; set; }
		public ReturnURI returnURIs { get; set; }

		/// <summary>
		/// Leaves amount at 0 and returnURIs null, unlike the other constructor here, which stores
		/// the given ReturnURI.
		/// </summary>
		public PaymentRequestDetails() { } 

		public PaymentRequestDetails(decimal amount, ReturnURI a)
		{
			this.amount = amount;
			this.returnURIs = a;
		}
	}

	public class StoredNewCardRequest
	{
		public string userReference { get; set; }
		public ReturnURI returnURIs { get; set; }

		public StoredNewCardRequest() {
			this.userReference = "";
			this.returnURIs = new ReturnURI();
		}
	}


	public class ReturnURI
	{
		public string successURI { get; set; }
		public string failURI { get; set; }
		public string cancelURI { get; set; }

		/// <summary>
		/// successURI starts empty, while the fail and cancel URIs get fixed preset addresses.
		/// </summary>
		public ReturnURI()
        {
			this.successURI = "";
			this.failURI = "http://payment/fail";
			this.cancelURI = "http://payment/cancel";
		}

		/// <summary>
		/// Copies the three URI strings from another instance; a null argument throws
		/// NullReferenceException.
		/// </summary>
		public ReturnURI(ReturnURI a)
        {
			this.successURI = a.successURI;
			this.failURI = a.failURI;
			this.cancelURI = a.cancelURI;
        }
	}

    public class StoredCard
    {
        public int storedCardID { get; set; }
        public string cardMask { get; set; }

		/// <summary>
		/// Leaves storedCardID at 0 and cardMask null.
		/// </summary>
		public StoredCard() {}
        public StoredCard(int cardID, string cardMask)
        {
            this.storedCardID = cardID;
            this.cardMask = cardMask;
        }
    }

}
