/*
 * Serves customer web requests: Route picks an operation by method name, and each operation
 * returns a response string built by Responses. Insert creates a name record and an
 * accounts-receivable (AR) record linked to each other, and Update rewrites an existing name
 * record. Get and Login look records up through the name and AR indexes and build a NameEntity
 * with SelectName. Index lookups share one pattern: copy at most 10 key characters into a 40-byte
 * buffer, then step through the entries whose key still matches. Records are handled as ManagedMMD
 * handles, and the lookup and read methods free the handles they open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Belrelor;
using Belrelor.Records.FieldIndices;
using System.Security.Claims;
using WebServices.Models;
using WebServices.Native;
using System.Text;
using Pilot.Shared.Models;

namespace WebServices.Services
{
    partial class CustomerService : IWebService
    {
        /// <summary>
        /// Shape of the login request. Login reads Email and UserName from it but takes the
        /// password from the raw "password" key.
        /// </summary>
        private class LoginInfo
        {
            public string Email { get; set; }
            public string UserName { get; set; }
            public string Password { get; set; }
        }

        /// <summary>
        /// Method names are compared exactly and case-sensitively. "insert" and "post" both create
        /// a customer, and any other name yields a "No function given" error response rather than
        /// an exception.
        /// </summary>
        public string Route(ManagedPWS pws, string method, JToken data, ClaimsPrincipal claimsPrincipal)
        {
            if (method == "insert" || method == "post")
            {
                return Insert(pws, data, claimsPrincipal);
            }
            if (method == "get")
            {
                return Get(pws, data, claimsPrincipal);
            }
            if (method == "login")
            {
                return Login(pws, data);
            }
            if (method == "update")
            {
                return Update(pws, data, claimsPrincipal);
            }
            return Responses.CreateError("No function given");
        }

        /// <summary>
        /// Refuses an email that DoesCustomerExist already finds. It then builds the name record
        /// and saves it to get its position, and builds an AR record pointing to that position.
        /// Finally it links the name record back to the AR record and saves it a second time. The
        /// second save is needed because each relation uses the other record's position, which only
        /// the save calls return.
        /// </summary>
        public string Insert(ManagedPWS pws, JToken data, ClaimsPrincipal claimsPrincipal)
        {
            NameEntity nameInfo = data.ToObject<NameEntity>();
            if (DoesCustomerExist(pws, nameInfo.Email))
            {
                return Responses.CreateError(CustomerStatusCode.AlreadyACustomer, "You are already a customer. Please log in.");
            }

            ushort dbapl = pws.dbapl;
            var nameMMD = ManagedMMD.MakeMMD(dbapl, ManagedGlobalDatabases.NameFile(dbapl));
            // Takes the next id from the "ar"/"s4" counter, and falls back to the "name"/"id"
            // counter when that comes back empty. Either way the id is made unique against the
            // name index, and the counter is set past the id actually used.
            string newId = ModScrn.GetModscreenCounter(dbapl, "ar", "s4", 0, ManagedGlobal.StationIdP, "");
            if (!string.IsNullOrEmpty(newId))
            {
                newId = FindUniqueId(pws, newId);
                nameMMD.PutField(NameFields.Fields.IdNumber, 0, newId);
                ModScrn.PutModscreenCounter(dbapl, "ar", "s4", 0, ManagedGlobal.StationIdP, Acstuf.IncDoc(newId));
            }
            else
            {
                newId = ModScrn.GetModscreenCounter(dbapl, "name", "id", 0, ManagedGlobal.StationIdP, newId);
                newId = FindUniqueId(pws, newId);
                nameMMD.PutField(NameFields.Fields.IdNumber, 0, newId);
                ModScrn.PutModscreenCounter(dbapl, "name", "id", 0, ManagedGlobal.StationIdP, Acstuf.IncDoc(newId));
            }

            nameMMD.PutField(NameFields.Fields.Email, 0, nameInfo.Email);

            // Names go into Name subfields 1..n, each paired with its alpha form in the same
            // AlphaName subfield. AlphaName then gets one more subfield holding the email's first
            // 11 characters. With two names and a 19-character email, subfields 1 and 2 hold the
            // name forms and subfield 3 holds 11 characters of the email.
            for (int i = 0; i < nameInfo.Names.Length; i++)
            {
                string name = nameInfo.Names[i];
                nameMMD.PutField(NameFields.Fields.Name, i + 1, name);
                nameMMD.PutField(NameFields.Fields.AlphaName, i + 1, Names.MaleAlphaName(name));
            }

            nameMMD.PutField(NameFields.Fields.AlphaName,
                nameInfo.Names.Length + 1,
                nameInfo.Email.Length > 11 ? nameInfo.Email.Substring(0, 11) : nameInfo.Email);

            // Phones and street lines are written one per entry, starting at subfield 1. A null
            // Phones, Names or Streets would throw before anything is saved.
            for (int i = 0; i < nameInfo.Phones.Length; i++)
            {
                Phone phone = nameInfo.Phones[i];
                nameMMD.PutField(NameFields.Fields.TelephoneLabel, i + 1, phone.Label);
                nameMMD.PutField(NameFields.Fields.TelephoneCountry, i + 1, phone.Country);
                nameMMD.PutField(NameFields.Fields.Telephone, i + 1, phone.Telephone);
                nameMMD.PutField(NameFields.Fields.TelephoneExtension, i + 1, phone.Extension);
            }

            for (int i = 0; i < nameInfo.Address.Streets.Count; i++)
            {
                nameMMD.PutField(NameFields.Fields.Address, i + 1, nameInfo.Address.Streets[i]);
            }

            nameMMD.PutField(NameFields.Fields.City, 0, nameInfo.Address.City);
            nameMMD.PutField(NameFields.Fields.State, 0, nameInfo.Address.State);
            nameMMD.PutField(NameFields.Fields.Zip, 0, nameInfo.Address.Zip);
            nameMMD.PutField(NameFields.Fields.Country, 0, nameInfo.Address.Country);

           
            unchecked
            {
                // The flag is set before the first save, so it is stored with the new name record.
                const ushort flag = 0x0010;
                NameFields.FixedFields.SetFlag(nameMMD, flag);
            }

            
            // Position of the new name record, which the AR record's Name relation needs.
            ulong nameDMA = ManagedMMD.SaveMMD(dbapl, nameMMD.Native);

            string userName = nameInfo.Email;
            // Falls back to the email for the AR alpha name when no names were given.
            string firstName = nameInfo.Names.FirstOrDefault() ?? nameInfo.Email;

            var arMMD = ManagedMMD.MakeMMD(dbapl, ManagedGlobalDatabases.ArFile(dbapl));
            // In both cases the AR user name is the email, which ConfirmCustomer later compares
            // ignoring case.
            if (Acstuf.DatabaseIsSeedCompany())
            {
                arMMD.PutField(AccountsReceivableFields.Fields.UserName, 0, userName);
            }
            else
            {
                arMMD.PutField(AccountsReceivableFields.Fields.UserName, 0, userName);
            }
            // New customers get COD terms and an opening date in yyyyMMdd form taken from the
            // local clock.
            arMMD.PutField(AccountsReceivableFields.Fields.Newterms, 0, "COD");

            arMMD.PutField(AccountsReceivableFields.Fields.OpenedDate, 0, DateTime.Now.ToString("yyyyMMdd"));
            arMMD.PutField(AccountsReceivableFields.Fields.AlphaName, 0, firstName);
            arMMD.PutRelation(AccountsReceivableFields.Rels.Name, 1, nameDMA);
            ulong customerDMA = ManagedMMD.SaveMMD(dbapl, arMMD.Native);

            // Completes the two-way link and saves the name record again. The response carries the
            // new id both in its message and as its value.
            nameMMD.PutRelation(NameFields.Rels.Customer, 1, customerDMA);
            ManagedMMD.SaveMMDAndDump(dbapl, nameMMD.Native);

            return Responses.CreateSuccess("Id is " + newId, newId);
        }

        /// <summary>
        /// Accepts a bare string token. The result describes the AR record that
        /// DmaManagement.GetARDMA finds for the matched name record, not the name record itself.
        /// </summary>
        public string Get(ManagedPWS pws, JToken data, ClaimsPrincipal claimsPrincipal)
        {
            string nameOrId = data.ToObject<string>();
            if (string.IsNullOrEmpty(nameOrId))
            {
                return Responses.CreateError("No name given");
            }

            ulong dmaName = GetName(pws, nameOrId);
            if (dmaName != 0)
            {
                return Responses.CreateSuccess(JObject.FromObject(SelectName(pws, DmaManagement.GetARDMA(pws, dmaName))));
            }
            return Responses.CreateError(ServiceStatusCode.DoesNotExist, "Name '" + nameOrId + "' could not be found.");
        }

        /// <summary>
        /// Tries customer credentials first, then system users through Defusr.GetPriv. A customer
        /// response has Role "Dealer" or "Customer" with empty Mods and Privs. A user response has
        /// Role "User" plus the module masks and privileges.
        /// </summary>
        public string Login(ManagedPWS pws, JToken data)
        {
            LoginInfo loginInfo = data.ToObject<LoginInfo>();
            if (string.IsNullOrEmpty(loginInfo.Email) && string.IsNullOrEmpty(loginInfo.UserName))
            {
                return Responses.CreateError("No username given");
            }

            // Email wins over UserName when both are present.
            string userName = string.IsNullOrEmpty(loginInfo.Email) ? loginInfo.UserName : loginInfo.Email;
            string password = data["password"].Value<string>();

            ulong arDMA = ConfirmCustomer(pws, userName, password);
            if (arDMA != 0)
            {
                NameEntity customer = SelectName(pws, arDMA);
                // SelectName does not set Email, so the login name is put there.
                customer.Email = userName;

                var response = JObject.FromObject(customer);
                response.Add("Role", customer.IsDealer ? "Dealer" : "Customer");
                response.Add("Mods", new JArray());
                response.Add("Privs", new JArray());
                return Responses.CreateSuccess(response);
            }

            if (Defusr.GetPriv(userName, password, out ModsPrivs priv))
            {
                var result = new JObject();
                result.Add("Id", userName);
                result.Add("Role", "User");

                result.Add("Apl", priv.Apl);
                result.Add("Mods", (int)priv.MainModules);
                result.Add("Extensions", (int)priv.SecondaryModules);

                var privs = new JArray();
                // Privileges are read up to the first zero entry or the end of the array. With [4,
                // 9, 0, 7] the response lists 4 and 9.
                for (int i = 0; i < priv.Privs.Length && priv.Privs[i] != 0; ++i)
                {
                    privs.Add(priv.Privs[i]);
                }
                result.Add("Privs", privs);
                return Responses.CreateSuccess(result);
            }
            return Responses.CreateError(CustomerStatusCode.IncorrectLogin, "Login Failure.");
        }

        /// <summary>
        /// Reads the AR record at arDMA for its dealer flag and Name relation, then frees it. It
        /// then reads the related name record into a NameEntity and frees that too. IsDealer is
        /// true when Strings.CheckFlagString reports "C" in FlagString subfield 1.
        /// </summary>
        private NameEntity SelectName(ManagedPWS pws, ulong arDMA)
        {
            ushort dbapl = pws.dbapl;

            var arMMD = ManagedMMD.GetMMD(dbapl, arDMA);
            var customer = new NameEntity();

            if (Strings.CheckFlagString(arMMD.GetFieldString(AccountsReceivableFields.Fields.FlagString, 1), "C"))
            {
                customer.IsDealer = true;
            }
            else
            {
                customer.IsDealer = false;
            }

            // The relation position is copied out before the AR handle is freed, because the name
            // read below needs it.
            ulong nameDmaPos = arMMD.GetRelation(AccountsReceivableFields.Rels.Name, 1);
            ManagedMMD.FreeMMD(arMMD.Native);

            ManagedMMD nameMMD = ManagedMMD.GetMMD(dbapl, nameDmaPos);
            customer.Id = nameMMD.GetFieldString(NameFields.Fields.IdNumber, 0);
            customer.Names = nameMMD.GetSubfieldArray(NameFields.Fields.Name);

            var phones = new List<Phone>();
            // The phone count comes from the Telephone subfields alone. Label, country and
            // extension are read at the same positions, so a record with more labels than numbers
            // returns only as many phones as it has numbers.
            int phoneCount = nameMMD.SubfieldCount(NameFields.Fields.Telephone);
            for (int i = 0; i < phoneCount; i++)
            {
                var phone = new Phone
                {
                    Label = nameMMD.GetFieldString(NameFields.Fields.TelephoneLabel, i + 1),
                    Country = nameMMD.GetFieldString(NameFields.Fields.TelephoneCountry, i + 1),
                    Telephone = nameMMD.GetFieldString(NameFields.Fields.Telephone, i + 1),
                    Extension = nameMMD.GetFieldString(NameFields.Fields.TelephoneExtension, i + 1),
                };
                phones.Add(phone);
            }
            customer.Phones = phones.ToArray();

            // Streets starts empty and is filled from Address subfields 1..n below.
            customer.Address = new Address()
            {
                Streets = new List<string>(),
                City = nameMMD.GetFieldString(NameFields.Fields.City, 0),
                State = nameMMD.GetFieldString(NameFields.Fields.State, 0),
                Zip = nameMMD.GetFieldString(NameFields.Fields.Zip, 0),
                Country = nameMMD.GetFieldString(NameFields.Fields.Country, 0)
            };

            int streetCount = nameMMD.SubfieldCount(NameFields.Fields.Address);
            for (int i = 0; i < streetCount; i++)
            {
                customer.Address.Streets.Add(nameMMD.GetFieldString(NameFields.Fields.Address, i + 1));
            }
            ManagedMMD.FreeMMD(nameMMD.Native);

            return customer;
        }

        /// <summary>
        /// Returns the AR position whose user name matches ignoring case and whose password matches
        /// exactly, or 0 if none does. Database 1 is used when the session has none. The key holds
        /// at most the first 10 characters of the user name, and the walk stops once the key
        /// IndexStep writes back no longer shares that prefix, ignoring case. For "ABCDEFGHIJKL"
        /// only entries starting with "ABCDEFGHIJ" are checked.
        /// </summary>
        private ulong ConfirmCustomer(ManagedPWS pws, string userName, string password)
        {
            ushort database = pws.dbapl != 0 ? pws.dbapl : (ushort)1;
            var nameKey = new byte[40];
            Encoding.ASCII.GetBytes(userName, 0, Math.Min(10, userName.Length), nameKey, 0);

            short step = 0;
            ulong recpos;
            while ((recpos = Record.IndexStep(database, ManagedGlobalDatabases.ArIx1(database).Native, nameKey, step)) != 0
                   && string.Compare(userName, 0,
                        Encoding.ASCII.GetString(nameKey, 0, Helpers.Strlen(nameKey)),
                        0, Math.Min(10, userName.Length), true) == 0)
            {
                var arMMD = ManagedMMD.GetMMD(database, recpos);
                if (arMMD.Native == IntPtr.Zero)
                {
                    // A record that cannot be loaded ends the search with 0 instead of moving on
                    // to the next entry.
                    return 0;
                }

                try
                {
                    // The first IndexStep call uses step 0, and every later call uses step 1.
                    step = 1;

                    if (Acstuf.DatabaseIsSeedCompany())
                    {
                        if (string.Equals(userName, arMMD.GetFieldString(AccountsReceivableFields.Fields.UserName, 1), StringComparison.InvariantCultureIgnoreCase)
                           && string.Equals(password, arMMD.GetFieldString(AccountsReceivableFields.Fields.Password, 1)))
                        {
                            return recpos;
                        }
                    }
                    else
                    {
                        if (string.Equals(userName, arMMD.GetFieldString(AccountsReceivableFields.Fields.UserName, 1), StringComparison.InvariantCultureIgnoreCase)
                            && string.Equals(password, arMMD.GetFieldString(AccountsReceivableFields.Fields.Password, 1)))
                        {
                            return recpos;
                        }
                    }
                }
                finally
                {
                    if (arMMD.Native != IntPtr.Zero)
                    {
                        ManagedMMD.FreeMMD(arMMD.Native);
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Uses the same walk over the name index. A record matches when its IdNumber or its Name
        /// at index 0 equals nameOrId exactly, case included, even though the walk itself ignores
        /// case.
        /// </summary>
        private ulong GetName(ManagedPWS pws, string nameOrId)
        {
            ushort database = pws.dbapl != 0 ? pws.dbapl : (ushort)1;
            var nameKey = new byte[40];
            Encoding.ASCII.GetBytes(nameOrId, 0, Math.Min(10, nameOrId.Length), nameKey, 0);

            short step = 0;
            ulong dmaName;
            while ((dmaName = Record.IndexStep(database, ManagedGlobalDatabases.NameIx1(database).Native, nameKey, step)) != 0 
                   && string.Compare(nameOrId, 0,
                        Encoding.ASCII.GetString(nameKey, 0, Helpers.Strlen(nameKey)),
                        0, Math.Min(10, nameOrId.Length), true) == 0)
            {
                var nameMMD = ManagedMMD.GetMMD(database, dmaName);
                if (nameMMD.Native == IntPtr.Zero)
                {
                    return 0;
                }

                try
                {
                    step = 1;
                    if (nameMMD.GetFieldString(NameFields.Fields.IdNumber, 0) == nameOrId
                        || nameMMD.GetFieldString(NameFields.Fields.Name, 0) == nameOrId)
                    {
                        return dmaName;
                    }
                }
                finally
                {
                    if (nameMMD.Native != IntPtr.Zero)
                    {
                        ManagedMMD.FreeMMD(nameMMD.Native);
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Rejects input that fails NameEntity.IsValid and looks the record up by Id. Names, phones
        /// and street lines are each blanked at index 0 and then rewritten from subfield 1, while
        /// city, state, zip and country are overwritten in place. The email is stored only as the
        /// extra AlphaName subfield; the Email field itself is not written here.
        /// </summary>
        public string Update(ManagedPWS pws, JToken data, ClaimsPrincipal claimsPrincipal)
        {
            NameEntity nameInfo = data.ToObject<NameEntity>();
            if (!nameInfo.IsValid())
            {
                return Responses.CreateError(ServiceStatusCode.GeneralError, "Bad Request");
            }

            ulong oldPos = DmaManagement.GetNameDMA(pws, nameInfo.Id);
            if (oldPos != 0)
            {
                ushort dbapl = pws.dbapl;
                ManagedMMD nameMMD = ManagedMMD.GetMMD(dbapl, oldPos);

                nameMMD.PutField(NameFields.Fields.Name, 0, "");

                nameMMD.PutField(NameFields.Fields.AlphaName, 0, "");
                int nameCount = 0;
                for (; nameCount < nameInfo.Names.Length; nameCount++)
                {
                    string name = nameInfo.Names[nameCount];

                    nameMMD.PutField(NameFields.Fields.Name, nameCount + 1, name);

                    nameMMD.PutField(NameFields.Fields.AlphaName, nameCount + 1, Names.MaleAlphaName(name));
                }

                // The extra AlphaName subfield goes right after the last name, so with three names
                // it is subfield 4.
                if (nameInfo.Email.Length > 11)
                {
                    nameMMD.PutField(NameFields.Fields.AlphaName, nameCount + 1, nameInfo.Email.Substring(0, 11));
                }
                else
                {
                    nameMMD.PutField(NameFields.Fields.AlphaName, nameCount + 1,  nameInfo.Email);
                }

                nameMMD.PutField(NameFields.Fields.TelephoneLabel, 0, "");
                nameMMD.PutField(NameFields.Fields.TelephoneCountry, 0, "");
                nameMMD.PutField(NameFields.Fields.Telephone, 0, "");
                nameMMD.PutField(NameFields.Fields.TelephoneExtension, 0, "");
                int phoneCount = 1;
                foreach (Phone phone in nameInfo.Phones)
                {
                    nameMMD.PutField(NameFields.Fields.TelephoneLabel, phoneCount, phone.Label);
                    nameMMD.PutField(NameFields.Fields.TelephoneCountry, phoneCount, phone.Country);
                    nameMMD.PutField(NameFields.Fields.Telephone, phoneCount, phone.Telephone);
                    nameMMD.PutField(NameFields.Fields.TelephoneExtension, phoneCount, phone.Extension);
                    phoneCount++;
                }

                nameMMD.PutField(NameFields.Fields.Address, 0, "");
                for (int i = 0; i < nameInfo.Address.Streets.Count; i++)
                {
                    nameMMD.PutField(NameFields.Fields.Address, i + 1, nameInfo.Address.Streets[i]);
                }

                nameMMD.PutField(NameFields.Fields.City, 0, nameInfo.Address.City);
                nameMMD.PutField(NameFields.Fields.State, 0, nameInfo.Address.State);
                nameMMD.PutField(NameFields.Fields.Zip, 0, nameInfo.Address.Zip);
                nameMMD.PutField(NameFields.Fields.Country, 0, nameInfo.Address.Country);

                ManagedMMD.SaveMMDAndDump(dbapl, nameMMD.Native);

                return Responses.Success;
            }
            return Responses.CreateError(ServiceStatusCode.DoesNotExist, "Could not find account with id " + nameInfo.Id);
        }

        /// <summary>
        /// Returns the first id, starting at value, that the name index does not hold. IndexBest
        /// writes the key it finds back into the buffer, so an exact, case-sensitive match means
        /// the id is taken and IncDoc produces the next candidate. The loop ends at the first key
        /// that differs.
        /// </summary>
        private string FindUniqueId(ManagedPWS pws, string value)
        {
            var nameMatchingKey = new byte[40];
            while (true)
            {
                // Clears the buffer on each pass so that bytes left from a longer key found
                // earlier do not trail the next candidate.
                Array.Clear(nameMatchingKey, 0, nameMatchingKey.Length);
                Encoding.ASCII.GetBytes(value, 0, value.Length, nameMatchingKey, 0);
                Record.IndexBest(pws.dbapl, ManagedGlobalDatabases.NameIx1(pws.dbapl).Native, nameMatchingKey);
                var nextValue = Encoding.ASCII.GetString(nameMatchingKey, 0, Helpers.Strlen(nameMatchingKey));
                if (!value.Equals(nextValue))
                {
                    break;
                }
                value = Acstuf.IncDoc(value);
            }
            return value;
        }

    }
}
