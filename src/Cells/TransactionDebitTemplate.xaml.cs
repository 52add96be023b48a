/*
 * List cell whose constructor loads the layout declared in its XAML.
 */
using CalraRa.Models;

namespace CalraRa.Cells;

public partial class TransactionDebitTemplate : ViewCell
{	

	public TransactionDebitTemplate()
	{
		this.InitializeComponent();
	}

}
