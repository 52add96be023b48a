/*
 * Picks a cell layout for each transaction row, built once and reused for every item.
 */
using CalraRa.Models;

namespace CalraRa.Cells;

class TransactionTemplateSelector : DataTemplateSelector
{
    readonly DataTemplate debitTemplate;
    readonly DataTemplate creditTemplate;

    public TransactionTemplateSelector()
    {
        this.debitTemplate = new DataTemplate(typeof(TransactionDebitTemplate));
        this.creditTemplate = new DataTemplate(typeof(TransactionCreditTemplate));
    }
    protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
    {
        // Only a strictly positive debit selects the debit cell, so a debit of 0 shows the credit
        // cell.
        if((item as Transaction).debit > 0)
            return debitTemplate;

        return creditTemplate;
    }
}
