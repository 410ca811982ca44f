/*
 * Selects one purchase invoice by its Id: looks the number up in the purchase invoice file and
 * answers the invoice as stored, or an error when no id is given or no invoice has it.
 */
using Newtonsoft.Json.Linq;
using Belrelor;
using Belrelor.Records.FieldIndices;
using WebServices.Models;

namespace WebServices.Services
{
    partial class PurchaseInvoiceService
    {
        private string SelectPurchaseInvoice(ManagedPWS pws, JToken data)
        {
            var request = data?.ToObject<PurchaseInvoice>();
            if (string.IsNullOrEmpty(request?.Id))
                return Responses.CreateError(ServiceStatusCode.RequestError, "Purchase invoice id required.");

            ulong invoiceDMA = DmaManagement.GetPurchaseInvoiceDMA(pws, request.Id);
            if (invoiceDMA == 0)
                return Responses.CreateError(ServiceStatusCode.DoesNotExist, "Purchase invoice " + request.Id + " does not exist.");

            var mmd = ManagedMMD.GetMMD(pws.dbapl, invoiceDMA);
            var invoice = new PurchaseInvoice { Id = mmd.GetFieldString((int)PurchaseInvoiceFields.Fields.Number, 0) };
            ManagedMMD.FreeMMD(mmd.Native);
            return Responses.CreateSuccess(JObject.FromObject(invoice));
        }
    }
}
