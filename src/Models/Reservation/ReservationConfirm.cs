/*
 * Groups the chosen products and ancillary services for confirmation as two sequences.
 */
using System.Collections.Generic;
using System.Linq;

namespace CalraRa.Models.Reservation
{
    public class ReservationConfirm
    {
        public IEnumerable<ProductSelection> products { get; set; }
        public IEnumerable<AncillaryServiceSelection> ancillaryServices { get; set; }

        public ReservationConfirm()
        {
             // Enumerable.Empty gives empty sequences rather than null.
             products = Enumerable.Empty<ProductSelection>();
            ancillaryServices = Enumerable.Empty<AncillaryServiceSelection>();
        }

       /// <summary>
       /// Stores the passed lists themselves, so later changes by the caller show through the
       /// IEnumerable properties.
       /// </summary>
       public ReservationConfirm(List<ProductSelection> _prodSelection, List<AncillaryServiceSelection> _ancillarySelection)
        {
            products = _prodSelection;
            ancillaryServices = _ancillarySelection;
        }
    }
}
