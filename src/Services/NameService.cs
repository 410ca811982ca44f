/*
 * Manages name records linked to a customer's AR record. Route dispatches four methods. The
 * insert_name method adds a new ship-to or end-user name under a customer, and check_name searches
 * existing names by name, city, state and zip. The associate_name and disassociate_name methods
 * add or remove a link from the customer's AR record to an existing name. Each request is
 * deserialized into a private request class whose IsValid gates the call, and a Type of "shipTo"
 * in any case selects the ship-to path, while any other Type selects the end-user path.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Belrelor;
using Belrelor.Image;
using Belrelor.Records;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using WebServices.Models;
using WebServices.Native;

namespace WebServices.Services
{
    class NameService : IWebService
    {
        private class InsertRequest
        {
            public SimpleEntity Name { get; set; }

            public string CustomerID { get; set; }

            public string Type { get; set; }

            public bool IsValid()
            {
                // A request needs a customer id, a type and a Name that passes its own IsValid
                // check; a missing Name counts as invalid.
                return !string.IsNullOrEmpty(CustomerID) && !string.IsNullOrEmpty(Type) && (Name?.IsValid() ?? false);
            }
        }

        private class CheckRequest
        {
            public SimpleEntity Name { get; set; }

            public bool IsValid()
            {
                return Name?.IsValid() ?? false;
            }
        }

        private class AssociateRequest
        {
            public string NameID { get; set; }

            public string CustomerID { get; set; }

            public string Type { get; set; }

            public bool IsValid()
            {
                // All three strings must be non-empty here; whether the ids exist is checked later
                // against the database.
                return
                    !string.IsNullOrEmpty(NameID) &&
                    !string.IsNullOrEmpty(CustomerID) &&
                    !string.IsNullOrEmpty(Type);
            }
        }

        private class DisassociateRequest
        {
            public string NameID { get; set; }

            public string CustomerID { get; set; }

            public string Type { get; set; }

            internal bool IsValid()
            {
                return
                    !string.IsNullOrEmpty(NameID) &&
                    !string.IsNullOrEmpty(CustomerID) &&
                    !string.IsNullOrEmpty(Type);
            }
        }

        public string Route(ManagedPWS pws, string method, JToken data, ClaimsPrincipal claimsPrincipal)
        {
            if (method == "insert_name")
            {
                return InsertName(pws, data);
            }
            else if (method == "check_name")
            {
                return CheckName(pws, data);
            }
            else if (method == "associate_name")
            {
                return AssociateName(pws, data);
            }
            else if (method == "disassociate_name")
            {
                return DisassociateName(pws, data);
            }


            // Method names are matched case-sensitively, and unknown ones get an error.
            return WebServices.Responses.CreateError("No function given");
        }

        public string InsertName(ManagedPWS pws, JToken data)
        {
            // Malformed or incomplete requests are rejected before any database lookup.
            var insert = data.ToObject<InsertRequest>();
            if (insert == null || !insert.IsValid())
            {
                return Responses.CreateError("Bad Request");
            }
            // The customer must resolve to a name record and then to an AR record. Either lookup
            // returning 0 gives the same "Customer ID required." error.
            ulong customerDMA = DmaManagement.GetNameDMA(pws, insert.CustomerID);
            if (customerDMA == 0)
                return Responses.CreateError("Customer ID required.");

            ulong customerAR = DmaManagement.GetARDMA(pws, customerDMA);
            if (customerAR == 0)
                return Responses.CreateError("Customer ID required.");

            bool shipTo = insert.Type.Equals("shipTo", StringComparison.InvariantCultureIgnoreCase);


            // The work record for the new name uses subfield 0 throughout. Field 1 holds the name
            // and field 2 is left empty. Fields 3 to 8 hold the two address lines, city, state,
            // zip and phone.
            var winsert = ManagedMMD.MakeMMD();
            winsert.PutField(1, 0, insert.Name.Name);
            winsert.PutField(2, 0, "");
            winsert.PutField(3, 0, insert.Name.Address1);
            winsert.PutField(4, 0, insert.Name.Address2);
            winsert.PutField(5, 0, insert.Name.City);
            winsert.PutField(6, 0, insert.Name.State);
            winsert.PutField(7, 0, insert.Name.Zip);
            winsert.PutField(8, 0, insert.Name.Phone);

            ulong newAddr = 0;
            // A newAddr that is still 0 after this call is treated as failure.
            Names.AddEndUserShipTo(winsert.Native, shipTo, ref newAddr, customerAR);

            if (newAddr == 0)
            {
                // The work record is freed on the failure path as well.
                ManagedMMD.FreeMMD(winsert.Native);
                return Responses.CreateError(ServiceStatusCode.GeneralError, "Could not add name");
            }
            // Field 1 is read back after the add, so the response carries whatever that call left
            // there. It is read before the work record is freed.
            var resultID = new JValue(winsert.GetFieldString(1, 0));
            ManagedMMD.FreeMMD(winsert.Native);


            return Responses.CreateSuccess(resultID);
        }

        public string CheckName(ManagedPWS pws, JToken data)
        {
            var checkName = data.ToObject<CheckRequest>();
            if (checkName == null || !checkName.IsValid())
            {
                return Responses.CreateError("Bad Request");
            }
            var name = checkName.Name;
            // Search by name, city, state, and then zip.
            var query = ManagedMMD.MakeMMD();
            query.PutField(1, 1, name.Name);
            query.PutField(2, 1, name.City);
            query.PutField(3, 1, name.State);
            query.PutField(4, 1, name.Zip);

            Names.LookupEnduserShipto(query.Native);
            // The match count is the subfield count of field 1. Match i is read from subfield i of
            // fields 1 to 6: id, name, address1, city, state and zip.
            var count = query.SubfieldCount(1);
            var result = new List<SimpleEntity>();
            for (int i = 1; i <= count; i++)
            {
                var current = new SimpleEntity()
                {
                    Id = query.GetFieldString(1, i),
                    Name = query.GetFieldString(2, i),
                    Address1 = query.GetFieldString(3, i),
                    City = query.GetFieldString(4, i),
                    State = query.GetFieldString(5, i),
                    Zip = query.GetFieldString(6, i)
                };
                result.Add(current);
            }
            ManagedMMD.FreeMMD(query.Native);

            return Responses.CreateSuccess(JArray.FromObject(result));

        }

        public string AssociateName(ManagedPWS pws, JToken data)
        {

            var associateName = data.ToObject<AssociateRequest>();
            if (associateName == null || !associateName.IsValid())
            {
                return Responses.CreateError("Bad Request");
            }
            // Both the name being linked and the customer must resolve to name records, and each
            // failure has its own error message.
            ulong existingDMA = DmaManagement.GetNameDMA(pws, associateName.NameID);
            if (existingDMA == 0)
                return Responses.CreateError($"Could not find name {associateName.NameID}");

            ulong customerDMA = DmaManagement.GetNameDMA(pws, associateName.CustomerID);
            if (customerDMA == 0)
                return Responses.CreateError($"Could not find name {associateName.CustomerID}");

            bool shipTo = associateName.Type.Equals("shipTo", StringComparison.InvariantCultureIgnoreCase);

            // The customer's AR record is loaded from database 1, the default name database, and
            // saved back there.
            ulong customerAR = DmaManagement.GetARDMA(pws, customerDMA);

            ManagedMMD arMMD;
            arMMD = default(ManagedMMD);
            try
            {
                // Use default name db
                arMMD = ManagedMMD.GetMMD(1, customerAR);
                if (shipTo)
                {
                    var count = arMMD.RelationCount(2);
                    for (int r = 1; r <= count; r++)
                    {
                        if (arMMD.GetRelation(2, r) == existingDMA)
                        {
                            return Responses.CreateSuccess("warning: Already has ship to.");
                        }
                    }
                    // The link is added only after the scan finds no existing entry for this name.
                    arMMD.AddRelation(2, 1, existingDMA);
                }
                else
                {
                    var count = arMMD.RelationCount(13);
                    for (UInt16 r = 1; r <= count; r++)
                    {
                        if (arMMD.GetRelation(13, r) == existingDMA)
                        {
                            return Responses.CreateSuccess("warning: Already has end user.");
                        }
                    }
                    arMMD.AddRelation(13, 1, existingDMA);
                }

                // The save happens only after a link was added, because the warning returns skip
                // it.
                ManagedMMD.SaveMMDAndDump(1, arMMD.Native);

                return Responses.Success;
            }
            finally
            {
                // The finally block frees the AR record on every return, including the warning
                // returns inside the loops.
                if (arMMD.Native != IntPtr.Zero)
                {
                    ManagedMMD.FreeMMD(arMMD.Native);
                }
            }
        }

        public string DisassociateName(ManagedPWS pws, JToken data)
        {
            var disassociateName = data.ToObject<DisassociateRequest>();
            if (disassociateName == null || !disassociateName.IsValid())
            {
                return Responses.CreateError("Bad request.");
            }
            ulong existingDMA = DmaManagement.GetNameDMA(pws, disassociateName.NameID);


            ulong customerDMA = DmaManagement.GetNameDMA(pws, disassociateName.CustomerID);
            if (customerDMA == 0)
                return Responses.CreateError("Customer ID required.");

            bool shipTo = disassociateName.Type.Equals("shipTo", StringComparison.InvariantCultureIgnoreCase);

            // The AR record is looked up from the customer's name record, as in AssociateName.
            ulong customerAR = DmaManagement.GetARDMA(pws, customerDMA);

            ManagedMMD arMMD;
            arMMD = default(ManagedMMD);
            try
            {
                arMMD = ManagedMMD.GetMMD(1, customerAR);
                // Only the first relation entry equal to the name's address is deleted. The record
                // is then saved and the method returns at once, so the loop never runs over
                // shifted positions.
                if (shipTo)
                {
                    var count = arMMD.RelationCount(2);
                    for (int r = 1; r <= count; r++)
                    {
                        if (arMMD.GetRelation(2, r) == existingDMA)
                        {
                            arMMD.DeleteRelation(2, r);
                            ManagedMMD.SaveMMDAndDump(1, arMMD.Native);
                            return Responses.Success;
                        }
                    }
                }
                else
                {
                    var count = arMMD.RelationCount(13);
                    for (UInt16 r = 1; r <= count; r++)
                    {
                        if (arMMD.GetRelation(13, r) == existingDMA)
                        {
                            arMMD.DeleteRelation(13, r);
                            ManagedMMD.SaveMMDAndDump(1, arMMD.Native);
                            return Responses.Success;
                        }
                    }
                }
                // When no link matches, the record stays unsaved and the call still counts as a
                // success, with a warning.
                return Responses.CreateSuccess("warning: Does not have name associated.");
            }
            finally
            {
                if (arMMD.Native != IntPtr.Zero)
                {
                    ManagedMMD.FreeMMD(arMMD.Native);
                }
            }
        }
    }
}
