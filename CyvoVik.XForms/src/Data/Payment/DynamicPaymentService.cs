/*
 * Runs a payment inside an in-app web page and returns its result. It fetches a payment reference,
 * turns its parameters into an HTML form that posts itself as soon as it loads, and pushes a page
 * that shows it. Two handlers on that page share the captured `slim`, `paymentStatus` and
 * `checkPayment` variables. The URL handler detects the return URLs, and the back handler verifies
 * the payment or asks the user whether to abort. The calling method blocks on `slim` until one of
 * these paths, or a setup failure, sets it, and then maps the final status to a `PaymentResult`.
 */
using CyvoVik.XForms.Data.Interfaces.Payment;
using CyvoVik.XForms.Data.Interfaces.Payment.Model;
using CyvoVik.XForms.Popups;
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CyvoVik.XForms.Data.Payment
{
    public class DynamicPaymentService : IDynamicPaymentService
    {
        /// <summary>
        /// Page template: {0} is the form action and {1} the hidden inputs. The body's onload
        /// submits the form right away, so the web view posts the parameters with no user input.
        /// </summary>
        const string HTML_FORM =
            @"
            <!DOCTYPE html>
            <html>
                <body onload=""document.form.submit()"">
                    <form name=""form"" method=""POST"" action=""{0}"">
                        {1}
                    </form>
                </body>
            </html>
        ";
        /// <summary>
        /// One hidden field per reference parameter, with {0} as the name and {1} as the value.
        /// </summary>
        const string HTML_INPUT =
            @"
            <input name = ""{0}"" type=""hidden"" value=""{1}"">
        ";

        public async Task<PaymentResult> DoPaymentAsync(PurchaseItem item, PaymentMethod paymentMethod, CancellationToken? cancellationToken = null)
        {
            // Set only when the flow ends: after a verified success, after the user confirms an
            // abort, or when setup throws.
            var slim = new System.Threading.ManualResetEventSlim(false);
            // Stays Cancelled if the user leaves before any return URL is reached.
            PaymentStatus paymentStatus = PaymentStatus.Cancelled;
            // Set by the URL handler once the OK or KO URL is hit, so the back handler knows to
            // verify with the server.
            bool checkPayment = false;

            try
            {
                PaymentReference paymentReference = await Services.PaymentService.GetPaymentReference(item, paymentMethod, cancellationToken);

				// Casts the main page to MasterDetailPage. If that fails, the catch below ends the
				// payment as Failed.
				var navigation = ((MasterDetailPage)App.Current.MainPage).Detail.Navigation;
                var htmlWebViewSource = BuildForm(paymentReference);
                var webPage = new Pages.Utils.WebPage(htmlWebViewSource);

                webPage.OnNavigateBack += async () =>
                {
                    if(checkPayment)
                    {
                        try
                        {
                            VerifyPaymentResult paymentVerifyResponse = await Services.PaymentService.VerifyPaymentAsync(paymentReference.ReferenciaPago.IdPago);

                            // Only an EstadoPago of 1 counts as success. Any other value, or an
                            // exception from verification, gives Failed.
                            if (paymentVerifyResponse.VerificaPago.EstadoPago == 1)
                            {
                                paymentStatus = PaymentStatus.Successful;
                            }
                            else
                            {
                                paymentStatus = PaymentStatus.Failed;
                            }
                        }
                        catch
                        {
                            paymentStatus = PaymentStatus.Failed;
                        }
                    }

                    // On success the page is removed directly, with no confirmation, and the
                    // waiting call is released.
                    if(paymentStatus == PaymentStatus.Successful)
                    {
                        navigation.RemovePage(webPage);
                        slim.Set();
                    }
                    else
                    {
                        // When the status is cancelled or failed, the user is asked to confirm.
                        // Choosing Continue leaves the page open and `slim` unset, so the payment
                        // keeps waiting.
                        var dialog = new OkCancelDialog("AbortPaymentDialogTitle", "AbortPaymentDialogText", "Abort", "Continue");
                        await xf.popups.XfPopups.ShowPopup(webPage, dialog);

                        if (dialog.Result)
                        {
                            await navigation.PopAsync();
                            slim.Set();
                        }
                    }
                };

                webPage.OnUrlChanging += async (string url) =>
                {
                    url = new Uri(url).GetComponents(UriComponents.Scheme | UriComponents.Host | UriComponents.Path, UriFormat.UriEscaped);
                    // Both OK and KO lead to server verification, so the hit URL alone never
                    // decides the outcome.
                    if (url == paymentReference.ReferenciaPago.UrlOk)
                    {
                        checkPayment = true;
                        webPage.GoBack();
                    }
                    else if(url == paymentReference.ReferenciaPago.UrlKo)
                    {
                        checkPayment = true;
                        webPage.GoBack();
                    }   
                };

                // Not awaited: completion is signalled through `slim`, not through this call.
                navigation.PushAsync(webPage);
            }
            catch
            {
                paymentStatus = PaymentStatus.Failed;
                slim.Set();
            }

            // The blocking Wait runs on a thread-pool thread, so the caller only awaits and its
            // own thread is not held.
            await Task.Run(() =>
            {
                slim.Wait();
            });

            switch (paymentStatus)
            {
                case PaymentStatus.Successful:
                    return PaymentResult.PaymentSuccess(item);
                case PaymentStatus.Cancelled:
                    return PaymentResult.PaymentCancelled();
                default:
                    return PaymentResult.PaymentFailed();
            }
        }

        /// <summary>
        /// Appends one hidden input per parameter, in order, and places them inside the
        /// auto-submitting form posting to Action.
        /// </summary>
        private HtmlWebViewSource BuildForm(PaymentReference paymentReference)
        {
            StringBuilder inputs = new StringBuilder();

            foreach(PaymentReferenceParameter parameter in paymentReference.ReferenciaPago.Parameters)
            {
                inputs.Append(string.Format(HTML_INPUT, parameter.Name, parameter.Value));
            }

            string html = string.Format(HTML_FORM, paymentReference.ReferenciaPago.Action, inputs);

            return new HtmlWebViewSource { Html = html };
        }
    }
}
