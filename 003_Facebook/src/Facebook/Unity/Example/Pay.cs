/*
 * Draws a GUI with a product text field and a button that calls FB.Canvas.Pay for that product,
 * with action "purchaseitem" and quantity 1, and hands the response to HandleResult.
 */
namespace Facebook.Unity.Example
{
    using UnityEngine;

    class Pay : MenuBase
    {
        private string payProduct = string.Empty;

        protected override void GetGui()
        {
            LabelAndTextField("Product: ", ref this.payProduct);
            if (this.Button("Call Pay"))
            {
                this.CallFBPay();
            }

            GUILayout.Space(10);
        }

        private void CallFBPay()
        {
            FB.Canvas.Pay(
                this.payProduct,
                "purchaseitem",
                1,
                null,
                null,
                null,
                null,
                null,
                this.HandleResult);
        }
    }
}
