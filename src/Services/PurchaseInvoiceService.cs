/*
 * Routes requests by exact method name; only select_purchaseInvoice is handled, and any other name
 * is sent with a message to Tile0.OutProbe and answered with an error.
 */
using System.Security.Claims;
using Newtonsoft.Json.Linq;
using Belrelor;
using WebServices.Native;

namespace WebServices.Services
{
    partial class PurchaseInvoiceService : IWebService
    {
        public string Route(ManagedPWS pws, string method, JToken data, ClaimsPrincipal claimsPrincipal)
        {
            switch (method)
            {
                case "select_purchaseInvoice":
                    return SelectPurchaseInvoice(pws, data);
            }
            Tile0.OutProbe("Purchase Invoice Service, No Known Function Given. Method is "+method);
            return Responses.CreateError("No function given.");

        }
    }
}
