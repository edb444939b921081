/*
 * Runs a real-money store purchase and then polls the server until it knows what happened to the
 * transaction. Input to the scene is blocked from start until callCallback. When the store reports
 * a cancel, a network error shows the no-internet pop-up, and a player cancel is logged and shows
 * the fail pop-up. A completed store purchase is checked with the server, retrying after a short
 * wait when the check fails or returns Unknown. The final status chooses a fail, success or
 * still-processing outcome, or hands over to processing pending payments. Every ending goes
 * through callCallback, which unblocks the scene and resets the poll counter.
 */
using UnityEngine;

public class PaymentRoute
{
    /// <summary>
    /// Seconds to wait between failed checks.
    /// </summary>
    private const float WAIT_INTERVAL = 1.5f;
    private const int WAIT_FAILED_CHECKS = 4;

    public class Params
    {
        public InAppProduct product;
        public PaymentCategory category;
    }

    private GameScene _scene;
    private CallbackSuccess _last_callback;

    private PaymentsManager.PaymentResult _payment_result;
    /// <summary>
    /// Number of retries made so far in the current purchase; reset in callCallback.
    /// </summary>
    private int checkRepeated;

    private Params _params;

    public PaymentRoute(GameScene scene)
    {
        _scene = scene;
    }

    public void startPaymentRoute(Params route_params, CallbackSuccess callback)
    {
        // A second purchase while one is running is answered false.
        if (_last_callback != null)
        {
            callback(false);
            return;
        }

        _last_callback = callback;

        _params = route_params;

        _scene.blockScene();

        makePurchase();
    }

    
    private void makePurchase()
    {
        _scene.loading.show();

        PaymentsManager.Instance.buyProduct(_params.product, _params.category, (result) => {
            _scene.loading.hide();
            
            if (result.canceled)
            {
                // Request canceled
                if (result.canceledNetworkError)
                {
                    // Network error, show Network Error popup
                    showNetworkError();
                }
                else
                {
                    // User canceled
                    Statistics2.logRealMoneyPaymentCancel(_params.product.id, _params.product.price, _params.category.ToString());
                    showResultWindow(false);
                }
            }
            else
            {
                // Kept because each retry of checkTransactionFinished needs the same store result.
                _payment_result = result;

                checkTransactionFinished();    
            }
        });
    }

    private void notifyTransactionProcessing()
    {
        TransactionProcessingPopUp.create(_scene, cancel, null);
    }
    
    private void checkTransactionFinished()
    {
        _scene.loading.show();
        ApiPayments.Instance.isTransactionFinished(_payment_result, (check_success, status) => {
            _scene.loading.hide();
            
            // Any status other than Failed, Processing, AlreadyPurchased and Unknown goes to
            // pending-payment processing, whose outcome becomes this route's result.
            if (check_success && status != ApiPayments.TransactionStatus.Unknown)
            {
                if (status == ApiPayments.TransactionStatus.Failed)
                {
                    showResultWindow(false);
                }
                else if (status == ApiPayments.TransactionStatus.Processing)
                {
                    notifyTransactionProcessing();
                }
                else if (status == ApiPayments.TransactionStatus.AlreadyPurchased)
                {
                    showResultWindow(true);
                }
                else
                {
                    _scene.processPendingPaymentsRoute.startProcessPendingPaymentsRoute((success) => {
                        if (success)
                        {
                            this.success();
                        }
                        else
                        {
                            cancel();
                        }
                    });
                }
            }
            else
            {
                // Check failed: wait some time and try again
                
                if (checkRepeated > WAIT_FAILED_CHECKS)
                {
                    // Starting from 0, the failures raise checkRepeated to 1 through 5 with a 1.5
                    // s wait each, so the sixth failed check shows the processing pop-up after
                    // about 7.5 s of waiting.
                    notifyTransactionProcessing();
                }
                else
                {
                    ++checkRepeated;
                    
                    _scene.loading.show();
                    EachSecond.waitSeconds(WAIT_INTERVAL, () => {
                        _scene.loading.hide();
                        checkTransactionFinished();
                    });
                }
            }
        });
    }

    private void showResultWindow(bool success)
    {
        PaymentConfirmationInfo confirmation = PaymentsManager.Instance.getConfirmationInfo(_params.product);
        // Without confirmation info, the outcome is reported at once and only an error is logged.
        if (confirmation == null)
        {
            Debug.LogError("No confirmation for purchase=" + _params.product.id);
            
            if (success)
            {
                this.success();
            }
            else
            {
                cancel();
            }
        }
        else
        {
            PurchasePopUp.Params args = new PurchasePopUp.Params();
            args.info = confirmation;
            
            if (success)
            {
                args.status = PurchasePopUp.Status.Success;
            }
            else
            {
                args.status = PurchasePopUp.Status.Fail;
            }

            // Close and continue share one handler, chosen by the outcome.
            PurchasePopUp.createPopUp(_scene, args, (popup) => {
                if (success)
                {
                    popup.signalOnClose.AddListener(this.success);
                    popup.signalContinueClick.AddListener(this.success);
                }
                else
                {
                    popup.signalOnClose.AddListener(cancel);
                    popup.signalContinueClick.AddListener(cancel);
                }
            });
        }
    }

    private void showNetworkError()
    {
        NoInternetPopUp.createWithCancel(_scene, cancel, null);
    }

    private void cancel()
    {
        callCallback(false);
    }

    private void success()
    {
        callCallback(true);
    }

    private void callCallback(bool success)
    {
        if (_last_callback != null)
        {
            _last_callback(success);
        }

        // The scene is unblocked after the caller's callback has run.
        _scene.unblockScene();

        _last_callback = null;
        _payment_result = null;
        _params = null;

        checkRepeated = 0;
    }
}
