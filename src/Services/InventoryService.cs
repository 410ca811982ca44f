/*
 * Serves inventory lookups from database 1 through its inventory indexes. The "select" method
 * returns priced item details for keyword or id searches. The "select_quantities" method returns
 * available stock per item, either for all web-flagged items or for a given list of ids.
 * Quantities come from CheckLots, which walks each item's lot relations, drops lots by flag, pack
 * type and the optional location list read at construction, and sums on-hand minus committed stock
 * converted to the item's unit of measure. Records loaded with GetMMD are freed with FreeMMD after
 * their fields are read.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Belrelor;
using Belrelor.Records;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Text;
using System.Text.RegularExpressions;
using WebServices.Models;
using WebServices.Native;
using IF = Belrelor.Records.FieldIndices.InventoryFields;
using LF = Belrelor.Records.FieldIndices.LotFields;

namespace WebServices.Services
{
    class InventoryService : IWebService
    {
        /// <summary>
        /// Holds the allowed lot locations from the "LOT LOCATIONS" preference. It stays null when
        /// the preference is empty, and CheckLots treats that as allowing every location.
        /// </summary>
        List<string> locations;

        public InventoryService()
        {
            string pref = Defusr.GetPref(IntPtr.Zero, 0, "LOT LOCATIONS");
            //If the pref is set, only use fine for usable ones.
            if (pref.Length > 0)
            {
                // Entries are trimmed and blank ones dropped, so "A1, B2,," gives ["A1", "B2"].
                locations = pref.Split(',').Select(l => l.Trim()).Where(l => l != "").ToList();
            }
        }

        public string Route(ManagedPWS pws, string method, JToken data, ClaimsPrincipal claimsPrincipal)
        {
            if (method == "select")
                return Select(pws, data);
            else if (method == "select_quantities")
                return GetWebInventoryQuantities(pws, data);
             return WebServices.Responses.CreateError("Bad Request");
        }

        public string Select(ManagedPWS pws, JToken data)
        {
            try
            {
                var search = data.ToObject<Search>();
                return Responses.CreateSuccess(JArray.FromObject(GetRecords(pws, search)));
            }
            catch (Exception e)
            {
                // Any failure while reading the search or the records comes back as a general
                // error carrying the exception message.
                return Responses.CreateError(ServiceStatusCode.GeneralError, e.Message);
            }
        }

        private List<InventoryItem> GetRecords(ManagedPWS pws, Search search)
        {
            UInt16 db = 1;

            var ids = new List<ulong>();
            foreach (var keyword in search.Keywords)
            {
                if (search.ById)
                {
                    var iix = ManagedGlobalDatabases.InventoryIx1(db);
                    // The key is upper-cased and null-padded to 40 bytes. The check below reads
                    // this buffer back as the key the index call found.
                    var key = Encoding.ASCII.GetBytes(keyword.ToUpper().PadRight(40, '\0'));
                    ulong resultAddr = WebServices.Native.Record.IndexBest(db, iix.Native, key);
                    // IndexBest can land on a near match, so the address is kept only when the
                    // found key equals the keyword, ignoring case.
                    if (string.Equals(Encoding.ASCII.GetString(key, 0, Helpers.Strlen(key)), keyword, System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        ids.Add(resultAddr);
                    }
                }
                else
                {
                    // The prefix search compares at most the first 8 characters of the keyword
                    // with each key found. So "ROSE" matches any key starting with "ROSE", and a
                    // 12-character keyword matches on its first 8 characters.
                    var kwLength = Math.Min(keyword.Length, 8);
                    var iix = ManagedGlobalDatabases.InventoryIx9(db);
                    short step = 0;
                    var key = Encoding.ASCII.GetBytes(keyword.ToUpper().PadRight(40, '\0'));
                    // Step 0 positions the walk at the keyword, then step 1 advances one key at a
                    // time. The walk ends at address 0 or at the first key whose prefix no longer
                    // matches.
                    while(true)
                    {
                        ulong dma = Record.IndexStep(db, iix.Native, key, step);
                        if (dma == 0 || string.Compare(Encoding.ASCII.GetString(key, 0, Helpers.Strlen(key)), 0, keyword, 0, kwLength, true) != 0)
                            break;

                        ids.Add(dma);
                        if (step == 0)
                        {
                            step = 1;
                        }
                    }

                }
            }

            var inventory = new List<InventoryItem>();
            for (var i = 0; i < ids.Count; i++)
            {
                //Used this from File.GetRecordDataEx(). It is so convoluted.
                var rec = ManagedMMD.GetMMD(db, ids[i]);
                var flags = rec.GetFieldString((ushort)IF.Fields.FlagString, 0);
                
                // Only items flagged WEB and not flagged DRM are returned; the others are still
                // freed below.
                if (Strings.CheckFlagString(flags, "WEB") && !Strings.CheckFlagString(flags, "DRM"))
                {
                    var item = new InventoryItem();
                    item.ItemId = rec.GetFieldString((ushort)IF.Fields.Number, 0);
                    item.Specie = rec.GetFieldString((ushort)IF.Fields.Specie, 0);
                    item.Variety = rec.GetFieldString((ushort)IF.Fields.Variety, 0);
                    // Prices are stored scaled by 10000, so 12500 becomes 1.25.
                    item.UnitPrice = rec.GetFieldDouble((ushort)IF.Fields.UnitPrice, 0) / 10000;
                    item.PriceUOM = rec.GetFieldString((ushort)IF.Fields.PriceUnitOfMeasure, 0);

                    inventory.Add(item);
                }
                ManagedMMD.FreeMMD(rec.Native);
                
            }
            return inventory;
        }

        public string GetWebInventoryQuantities(ManagedPWS pws, JToken data)
        {
            if (data == null)
            {
                return GetWebInventoryQuantities(pws);
            }
            //If there is a 'since' field, return inventory later than the 'since'
            //Otherwise, return all inventory.
            JToken jtemp;
            // A "since" key takes priority over "for". When neither key is present, or data is
            // null, all web items are listed.
            if ((jtemp = data["since"]) is object)
            {
                if (jtemp is JValue jSince)
                {
                    string result;
                    try
                    {
                        result = GetWebInventoryQuantitiesAsOf(pws, jSince.Value<long>());
                    }
                    catch (FormatException)
                    {
                        // A FormatException while reading "since" as a long is turned into an
                        // error response instead of propagating.
                        result = Responses.CreateError("'since' is not a number");
                    }
                    return result;
                }
                else
                {
                    return Responses.CreateError("'since' is not a number");
                }
            }
            else if ((jtemp = data["for"]) is object)
            {
                if (jtemp is JArray jIds)
                {
                    List<string> ids = jIds.ToObject<List<string>>();
                    return GetWebInventoryQuantitiesFor(pws, ids);
                }
                else
                {
                    return Responses.CreateError("'for' is not an array of ids");
                }
            }
            else
            {
                return GetWebInventoryQuantities(pws);
            }

        }

        /// <summary>
        /// Reports whether the item has at least one qualifying lot. If it does, it returns an
        /// object with the item id, the summed quantity, the number parsed from HowSold as weight,
        /// and the HowSold text itself.
        /// </summary>
        private bool CheckLots(ushort curDB, ManagedMMD record, out JToken result)
        {
            var qty = 0L;
            var found = false;
            var id = record.GetFieldString((ushort)IF.Fields.Number, 0);
            var uom = record.GetFieldString((ushort)IF.Fields.StringUom, 0);
            var sold = record.GetFieldString((ushort)IF.Fields.HowSold, 0);
            double soldBy = 0;

            // Takes the first number in HowSold, so "BOX 2.5" gives 2.5; with no number, soldBy
            // stays 0.
            var match = Regex.Match(sold, @"(\b[0-9]*\.*[0-9]+\b)");
            if (match.Success)
            {
                soldBy = Double.Parse(match.Value);
            }

            var relCount = record.RelationCount((UInt16)IF.Rels.Lot);
            for (int r = 1; r <= relCount; r++)
            {
                ulong lotDMA = record.GetRelation((UInt16)IF.Rels.Lot, r);
                ManagedMMD lotMMD;
                lotMMD = ManagedMMD.GetMMD(curDB, lotDMA);

                try
                {
                    // Lots whose flag string matches this comma-separated list are skipped, and
                    // the finally block still frees them.
                    if (Strings.CheckFlagString(lotMMD.GetFieldString((ushort)LF.Fields.FlagString, 0), "ATQ,BRE,CNS,CUS,DRM,FOU,GRD,HLD,IND,LOQ,NOW,NOX,PMT,PRD,REG,RJT,RTN,STK,STP,TRL,WHL"))
                        continue;

                    var loc = lotMMD.GetFieldString((ushort)LF.Fields.LocationDesc, 0);
                    // LocationDesc has the form "packType:location", so "BOX:A1" gives pack type
                    // BOX and location A1. A value with no colon is all pack type, with an empty
                    // location.
                    var idx = loc.IndexOf(":");
                    var location = idx >= 0 ? loc.Substring(idx + 1) : "";
                    var packType = idx >= 0 ? loc.Substring(0, idx) : loc;

                    // Only lots whose pack type equals the item's HowSold text, ignoring case,
                    // count toward the quantity.
                    if (!string.Equals(sold, packType, System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        continue;
                    }

                    //Allow the locations to be 'vetted' a bit more.
                    if (locations == null || locations.Count == 0 || locations.Any(l => l.Equals(location, StringComparison.InvariantCultureIgnoreCase)))
                    {

                        // Reached only when no location list is set or the lot's location matches
                        // an entry, ignoring case. Lots without a colon have an empty location and
                        // so never pass a set list.
                        var onHand = Belrelor.Records.FieldIndices.LotFields.FixedFields.GetOnHand(lotMMD);
                        //This usually means the record was cut off by records larger than itself. Discard it.
                        if (onHand < 0)
                        {
                            // A negative on-hand value drops the lot without marking the item as
                            // found.
                            continue;
                        }

                        Native.SedInv.GetLotCommitted(lotMMD.Native, out double qty_committed);
                        // The committed quantity is scaled by 10000 to the units of onHand before
                        // subtracting, and the result is divided back after conversion. For
                        // example, onHand 250000 and committed 5 give 200000, which floors to 20
                        // if the conversion leaves it unchanged.
                        qty_committed *= 10000;
                        double cost = lotMMD.GetFieldDouble((ushort)LF.Fields.UnitCost, 0) / 10000.0d;


                        //Now take this quantity and convert it to the inventory units of measure
                        double qty_loct = onHand - qty_committed;
                        // Adjusts qty_loct and cost in place for the item's unit of measure, using
                        // the lot record and its pack type.
                        Native.SedSI.FromLotUOMf(ref qty_loct, uom, ref cost, lotDMA, lotMMD.Native, packType);
                        qty_loct = Math.Floor(qty_loct / 10000.0d);

                        // For items in unit "L" that have a weight, whole units are counted by
                        // weight: 20 with soldBy 2.5 adds 8.
                        if (uom == "L" && soldBy > 0)
                        {
                            qty += (long)Math.Floor(qty_loct / soldBy);
                        }
                        else
                            qty += (long)Math.Floor(qty_loct);

                        // Found is set even when a lot adds zero, so an item whose qualifying lots
                        // are empty still reports quantity 0.
                        found = true;
                    }
                }
                finally
                {
                    ManagedMMD.FreeMMD(lotMMD.Native);
                }
            }


            if (found)
            {
                result = new JObject(new JProperty("id", id), new JProperty("quantity", qty), new JProperty("weight", soldBy), new JProperty("howSold", sold));
                return true;
            }
            result = null;
            return false;
        }

        public string GetWebInventoryQuantities(ManagedPWS pws                )
        {
            UInt16 db = 1;

            var result = new JArray();
            byte[] key = new byte[40];

            var iix = ManagedGlobalDatabases.InventoryIx1(db);
            short step = 0;
            while (true)
            {

                //Used this from File.GetRecordDataEx(). It is so convoluted.
                ulong dma = Record.IndexStep(db, iix.Native, key, step);
                // Step is switched to 1 right after the first call, so later calls advance through
                // the index until address 0 ends the loop.
                step = 1; //Grab everything.
                if (dma == 0)
                    break;
                Belrelor.ManagedMMD record = Belrelor.ManagedMMD.GetMMD(db, dma);
                var flags = record.GetFieldString((ushort)IF.Fields.FlagString, 0);

                // An item qualifies with either the W or the WEB flag, must lack DRM, and needs at
                // least one qualifying lot from CheckLots.
                if (Strings.CheckFlagString(flags, "W") || Strings.CheckFlagString(flags, "WEB"))
                {
                    JToken jobj;
                    if (!Strings.CheckFlagString(flags, "DRM") && CheckLots(db, record, out jobj))
                    {
                        result.Add(jobj);
                    }
                }
                ManagedMMD.FreeMMD(record.Native);
            }
            Tile0.OutProbe($"Found {result.Count} inventory items");
            return Responses.CreateSuccess(result);
        }

        public string GetWebInventoryQuantitiesAsOf(ManagedPWS pws, long time)
        {
            return GetWebInventoryQuantities(pws);
        }

        public string GetWebInventoryQuantitiesFor(ManagedPWS pws, List<string> ids)
        {
            UInt16 db = 1;

            var result = new JArray();

            foreach (var id in ids)
            {

                var iix = ManagedGlobalDatabases.InventoryIx1(db);
                // The buffer holds the id plus at least one trailing zero byte and is never
                // shorter than 40 bytes.
                var key = new byte[Math.Max(Encoding.ASCII.GetByteCount(id) + 1, 40)];
                
                Encoding.ASCII.GetBytes(id.ToUpper(), 0, id.Length, key, 0);
                ulong dma = Record.IndexExact(db, iix.Native, key);

                // The address is used only when the key read back from the buffer matches the id,
                // ignoring case. Ids without a match are left out of the result.
                if (id.Equals(Encoding.ASCII.GetString(key, 0, Helpers.Strlen(key)), StringComparison.InvariantCultureIgnoreCase))
                {
                    //Used this from File.GetRecordDataEx(). It is so convoluted.
                    var record = ManagedMMD.GetMMD(db, dma);
                    var flags = record.GetFieldString((ushort)IF.Fields.FlagString, 0);

                    // Here W and WEB are passed together as one comma-separated flag list.
                    if (Strings.CheckFlagString(flags, "W,WEB") && !Strings.CheckFlagString(flags, "DRM"))
                    {
                        JToken jobj;
                        if (CheckLots(db, record, out jobj))
                        {
                            result.Add(jobj);
                        }
                    }
                    ManagedMMD.FreeMMD(record.Native);
                }
            }
            Tile0.OutProbe($"Found {result.Count} inventory items");
            return Responses.CreateSuccess(result);
        }
    }
}
