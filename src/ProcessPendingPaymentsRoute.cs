/*
 * Works through the player's pending payments one at a time. The list is taken from the player
 * object and replaced with an empty one. Each payment is accepted on the server. An accepted
 * payment shows a success pop-up whose close or continue moves on to the next. A rejected payment
 * is skipped without any message. When the queue is empty, the route reports true.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ProcessPendingPaymentsRoute
{
    private GameScene _scene;
    private CallbackSuccess _last_callback;

    /// <summary>
    /// Holds the snapshot taken at start; it is emptied by dequeuing as the payments are handled.
    /// </summary>
    private Queue<PendingPayment> _pending_payments;

    public ProcessPendingPaymentsRoute(GameScene scene)
    {
        _scene = scene;
    }

    public void startProcessPendingPaymentsRoute(CallbackSuccess callback)
    {
        // A run already in progress answers a new caller false.
        if (_last_callback != null)
        {
            callback(false);
            return;
        }

        _last_callback = callback;

        Player player = Api.Instance.currentPlayer;

        // The player's list is swapped for an empty one, so these payments are not picked up again
        // by a later run.
        _pending_payments = new Queue<PendingPayment>(player.pendingPayments);
        player.pendingPayments = new List<PendingPayment>();

        processNextPendingPayment();
    }

    private void processNextPendingPayment()
    {
        // Also the path for a player with no pending payments: the route finishes true at once.
        if (_pending_payments.Count == 0)
        {
            success();
            return;
        }

        PendingPayment info = _pending_payments.Dequeue();
        acceptPayment(info);
    }

    private void acceptPayment(PendingPayment payment_info)
    {
        _scene.loading.show();
        ApiPayments.Instance.acceptPaymentId(payment_info, (pay_success) => {
            _scene.loading.hide();
            if (pay_success)
            {
                showResultWindow(payment_info);
            }
            else
            {
                processNextPendingPayment();
            }
        });
    }

    private void showResultWindow(PendingPayment payment_info)
    {
        PaymentConfirmationInfo confirmation = PaymentsManager.Instance.getConfirmationInfo(payment_info.productId);
        if (confirmation == null)
        {
            // A product without confirmation info is skipped after logging, and processing
            // continues.
            Debug.LogError("No confirmation for purchase=" + payment_info.productId);
            processNextPendingPayment();
        }
        else
        {
            PurchasePopUp.Params args = new PurchasePopUp.Params();
            args.info = confirmation;
            args.status = PurchasePopUp.Status.Success;

            PurchasePopUp.createPopUp(_scene, args, (popup) => {
                popup.signalOnClose.AddListener(processNextPendingPayment);
                popup.signalContinueClick.AddListener(processNextPendingPayment);
            });
        }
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

        _last_callback = null;
    }

    #region static methods

    public static void miniRoute(GameScene scene, MiniRouteParams args, CallbackVoid callback)
    {
        // As a mini-route step, the result is ignored and the chain continues either way.
        scene.processPendingPaymentsRoute.startProcessPendingPaymentsRoute((success) => {
            callback();
        });
    }

    #endregion
}
