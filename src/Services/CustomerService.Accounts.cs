/*
 * The lookups CustomerService's insert needs: whether a customer account already exists for a
 * user name.
 */
using System;
using System.Text;
using Belrelor;
using Belrelor.Records.FieldIndices;
using WebServices.Native;

namespace WebServices.Services
{
    partial class CustomerService
    {
        /// <summary>
        /// True when a customer (AR) record carries this user name, found through the user-name
        /// index and compared without regard to case.
        /// </summary>
        private bool DoesCustomerExist(ManagedPWS pws, string userName)
        {
            if (string.IsNullOrEmpty(userName))
                return false;

            ushort database = pws.dbapl != 0 ? pws.dbapl : (ushort)1;
            var key = new byte[40];
            Encoding.ASCII.GetBytes(userName, 0, Math.Min(30, userName.Length), key, 0);
            ulong arDMA = Record.IndexExact(database, ManagedGlobalDatabases.ArIx1(database).Native, key);
            if (arDMA == 0)
                return false;

            var arMMD = ManagedMMD.GetMMD(database, arDMA);
            try
            {
                return string.Equals(userName, arMMD.GetFieldString(AccountsReceivableFields.Fields.UserName, 1), StringComparison.InvariantCultureIgnoreCase);
            }
            finally
            {
                ManagedMMD.FreeMMD(arMMD.Native);
            }
        }
    }
}
