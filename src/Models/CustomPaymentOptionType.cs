/*
 * Lists the five payment choices, two wallets plus credit and card options.
 */
namespace CalraRa.Models;

public enum CustomPaymentOptionType
{
    GooglePay, ApplePay, StoredCredit, NewCard, StoredCard
}
