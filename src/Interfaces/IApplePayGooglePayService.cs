/*
 * Declares one method that starts a wallet payment from a settings model.
 */
namespace CalraRa.Interfaces;

public interface IApplePayGooglePayService
{
    void Payment(Models.GooglePayApplePay.ApplePayGooglePaySetting model);
}
