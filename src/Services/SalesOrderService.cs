/*
 * Exposes sales-order operations to web callers: Route matches a method string to one handler,
 * which reads customer and order IDs from the JSON payload, resolves them to record handles
 * through DmaManagement and, for single-order operations, checks that the order belongs to the
 * customer before acting. Most handlers fill a ManagedMMD with header values at subfield 0 and
 * line-item values at subfields 1 onward, pass it to a native call, and then read the results back
 * out of that same MMD. Each MMD comes from MakeMMD or GetMMD and is released with FreeMMD on each
 * return path. Handlers return JSON strings built by Responses, either a success payload or an
 * error carrying a status code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using Belrelor;
using Pilot.Shared.Models;
using WebServices.Models;
using System.Security.Claims;

namespace WebServices.Services
{
	class SalesOrderService : IWebService
	{
		#region Service Methods
		/// <summary>
		/// Request shape for a customer-scoped lookup; IsValid accepts any non-null, non-empty
		/// CustomerID, so a whitespace-only ID still passes.
		/// </summary>
		private class SelectUserDataRequest
		{
			public string CustomerID { get; set; }

			internal bool IsValid()
			{
				return !string.IsNullOrEmpty(CustomerID);
			}
		}

		/// <summary>
		/// Dispatches on an exact, case-sensitive match of method, and the first matching branch
		/// wins. The JSON payload is handed to the handler unchanged, and each handler does its own
		/// field validation. Note that "create_salesOrder", "finalize_salesOrder" and
		/// "void_salesOrder" are dispatched without a probe call here; those handlers log from
		/// inside instead.
		/// </summary>
		public string Route(ManagedPWS pws, string method, JToken data, ClaimsPrincipal claimsPrincipal)
		{
			if (method == "select_endUserList")
			{
				Native.Tile0.OutProbe("Sales Orders Service, Selecting End User List");
				return SelectEndUserList(pws, data);
			}

			if (method == "select_shipToList")
			{
				Native.Tile0.OutProbe("Sales Orders Service, Selecting Ship To List");
				return SelectShipToList(pws, data);
			}

			if (method == "select_salesOrderList")
			{
				Native.Tile0.OutProbe("Sales Orders Service, Selecting Sales Orders List");
				return SelectSalesOrderList(pws, data);
			}

			if (method == "select_salesOrder")
			{
				Native.Tile0.OutProbe("Sales Orders Service, Selecting Sales Order");
				return SelectSalesOrder(pws, data);
			}

			if (method == "create_salesOrder")
			{
				return CreateSalesOrder(pws, data);
			}

			if (method == "update_salesOrder")
			{
				Native.Tile0.OutProbe("Sales Orders Service, Update Sales Order");
				return UpdateSalesOrder(pws, data);
			}

			if (method == "add_lineItems")
			{
				Native.Tile0.OutProbe("Sales Orders Service, Add Line Items");
				return AddLineItems(pws, data);
			}

			if (method == "finalize_salesOrder")
			{
				return FinalizeSalesOrder(pws, data);
			}

			if (method == "void_salesOrder")
			{
				return VoidSalesOrder(pws, data);
			}

			if (method == "select_listContents")
			{
				Native.Tile0.OutProbe("Sales Orders Service, Select List Contents");
				return SelectListContents(pws);
			}
			
			if (method == "select_userData")
			{
				Native.Tile0.OutProbe("Sales Orders Service, Select User Data");
				return SelectUserData(pws, data);
			}

			// Reached for any method string not matched above, including null or a different
			// letter case; the method is appended to the probe text and a generic error is
			// returned.
			Native.Tile0.OutProbe("Sales Orders Service, No Known Function Given. Method is " + method);
			return Responses.CreateError("No function given.");
		}
		#endregion

		#region Non-ajax service methods
		/// <summary>
		/// Replaces an existing order with the body in data["order"]. The steps run in this order:
		/// required IDs, order lookup, ownership check, body validation, then the native update.
		/// This order means an unauthorized caller is refused before the body is even parsed.
		/// </summary>
		private string UpdateSalesOrder(ManagedPWS pws, JToken data)
		{
			string customerId = (string)data["customerID"];
			if (string.IsNullOrEmpty(customerId))
				return Responses.CreateError(ServiceStatusCode.CustomerRequired, "Customer ID required.");

			string orderId = (string)data["orderID"];
			if (string.IsNullOrEmpty(orderId))
				return Responses.CreateError(ServiceStatusCode.RequestError, "Order ID required.");

			// Only the order handle is tested for zero here; a handle of 0 from GetOrderDMA is
			// treated as "order not found".
			ulong nameDMA = DmaManagement.GetNameDMA(pws, customerId);
			ulong orderDMA = DmaManagement.GetOrderDMA(pws, orderId);

			if (orderDMA == 0)
				return Responses.CreateError(ServiceStatusCode.DoesNotExist, "Order " + orderId + " does not exist.");

			// A missing or null sendUpdates token falls back to None, in which case the success
			// payload carries only messageID.
			SalesOrderWebResponse responseType = data["sendUpdates"]?.ToObject<SalesOrderWebResponse>() ?? SalesOrderWebResponse.None;

			if (!VerifyUserCanAccessOrder(pws, nameDMA, orderDMA))
				return Responses.CreateError(ServiceStatusCode.NotAuthorized, "User is not authorized to modify order.");

			SalesOrder salesOrder = data["order"]?.ToObject<SalesOrder>();
			if (salesOrder == null || !salesOrder.IsValid())
				return Responses.CreateError(ServiceStatusCode.RequestError, "Bad Order");

			// The MMD is freed in the finally block, so an exception thrown while building it or
			// serializing the result still releases it.
			ManagedMMD mmd = ManagedMMD.MakeMMD();
			try
			{
				SalesOrderToMMD(pws, mmd, nameDMA, orderDMA, salesOrder);

				var success = Native.SedSO.DealerUpdateSalesorder(mmd);

				if (success)
				{
					// Reads the order back from the same MMD the update call received, so the
					// response reflects what the native side stored rather than what was
					// submitted.
					SalesOrder so = SalesOrderFromMMD(mmd);

					JObject soObj = new JObject();
					PwsViews.PwsWebServiceView pwsWebView = new PwsViews.PwsWebServiceView(pws.Native);
					soObj.Add("messageID", pwsWebView.WebPopupMsgID);

					// Full returns the whole stored order. New returns only what differs between
					// the submitted order and the stored one, as computed by GetDiff. Any other
					// value adds nothing beyond messageID.
					if (responseType == SalesOrderWebResponse.Full)
						soObj.Add("item", JObject.FromObject(so));
					else if (responseType == SalesOrderWebResponse.New)
						soObj.Add("item", salesOrder.GetDiff(so));

					return Responses.CreateSuccess(soObj);
				}
				else
				{
					return Responses.CreateError(ServiceStatusCode.GeneralError, "Couldn't update sales order.");
				}
			}
			finally
			{
				ManagedMMD.FreeMMD(mmd.Native);
			}
		}

		/// <summary>
		/// Creates an order from data["order"]. Codes returned by DealerCreateSalesorder: 0 means
		/// created, 2 means the ID already exists, and 1 or any other value is a general failure.
		/// When setupLotInfo is true, a successful create continues into SetupLotInfo and its
		/// response replaces the one built here.
		/// </summary>
		private string CreateSalesOrder(ManagedPWS pws, JToken data)
		{
			Native.Tile0.OutProbe(data.ToString());
			string customerId = (string)data["customerID"];
			if (string.IsNullOrEmpty(customerId))
			{
				Native.Tile0.OutProbe("Sales Orders Service, Create Sales Order, no customer id.");
				return Responses.CreateError(ServiceStatusCode.CustomerRequired, "Customer Required");
			}

			// The customer handle is not tested for zero; it is written into the MMD as the
			// order's customer relation.
			ulong customerDMA = DmaManagement.GetNameDMA(pws, customerId);

			SalesOrderWebResponse responseType = data["sendUpdates"]?.ToObject<SalesOrderWebResponse>() ?? SalesOrderWebResponse.None;
			// A missing or null setupLotInfo token counts as false.
			bool setupLotInfo = (bool?)data["setupLotInfo"] ?? false;

			NewSalesOrder so = data["order"]?.ToObject<NewSalesOrder>();

			// A missing body and a body that fails IsValid both end in the "Bad request." branch.
			// That branch returns GeneralError rather than the RequestError used by the other
			// handlers.
			if (so != null && so.IsValid())
			{
				Native.Tile0.OutProbe("Sales Orders Service, Create Sales Order, id " + so.OrderID);

				// There is no try/finally here, so each branch below frees the MMD itself. Any new
				// branch added here must also call FreeMMD before returning.
				ManagedMMD mmd = ManagedMMD.MakeMMD();

				NewSalesOrderToMMD(pws, mmd, customerDMA, so);

				int createResult = Native.SedSO.DealerCreateSalesorder(mmd);

				if (createResult == 0)
				{
					// The created order and its handle are read before the MMD is freed.
					// SetupLotInfo allocates its own MMD, so it needs these values passed in.
					SalesOrder createdOrder = SalesOrderFromMMD(mmd);
					ulong soDMA = mmd.GetRelation(WebSalesOrderFields.SO_number, 0);

					if(setupLotInfo)
					{
						Native.Tile0.OutProbe("Sales order created, setting up lot info");
						ManagedMMD.FreeMMD(mmd.Native);
						return SetupLotInfo(pws, soDMA, responseType, so, createdOrder);
					}
					else
					{
						Native.Tile0.OutProbe("Sales order created, skipping lot info");
						// Created Sales Order, no lot info
						JObject soObj = new JObject();
						PwsViews.PwsWebServiceView pwsWebView = new PwsViews.PwsWebServiceView(pws.Native);
						soObj.Add("messageID", pwsWebView.WebPopupMsgID);

						// The response shape matches UpdateSalesOrder, except that None returns
						// orderID instead of nothing. With New, the diff is taken between the
						// submitted NewSalesOrder and the created order.
						if (responseType == SalesOrderWebResponse.Full)
							soObj.Add("item", JObject.FromObject(createdOrder));
						else if (responseType == SalesOrderWebResponse.New)
							soObj.Add("item", so.GetDiff(createdOrder));
						else
							soObj.Add("orderID", createdOrder.OrderId);

						ManagedMMD.FreeMMD(mmd.Native);
						return Responses.CreateSuccess(soObj);
					}
				}
				else if (createResult == 1)
				{
					Native.Tile0.OutProbe("Couldn't create sales order.");
					ManagedMMD.FreeMMD(mmd.Native);
					return Responses.CreateError(ServiceStatusCode.GeneralError, "Couldn't create sales order.");
				}
				else if (createResult == 2)
				{
					// Code 2 uses a sales-order-specific status, so callers can tell a duplicate
					// ID apart from a general failure.
					ManagedMMD.FreeMMD(mmd.Native);
					string message = "Sales order with id " + so.OrderID + " already exists";
					Native.Tile0.OutProbe(message);
					return Responses.CreateError(SalesOrderStatusCode.SalesOrderAlreadyExists, message);
				}
				else
				{
					Native.Tile0.OutProbe("Couldn't create sales order.");
					ManagedMMD.FreeMMD(mmd.Native);
					return Responses.CreateError(ServiceStatusCode.GeneralError, "Couldn't create sales order.");
				}
			}
			else
			{
				Native.Tile0.OutProbe("Sales Orders Service, Create Sales Order, bad request.");
				return Responses.CreateError(ServiceStatusCode.GeneralError, "Bad request.");
			}
		}

		/// <summary>
		/// Returns one order in full. Unlike the other single-order handlers, it rejects a customer
		/// ID that resolves to 0 before looking up the order.
		/// </summary>
		private string SelectSalesOrder(ManagedPWS pws, JToken data)
		{
			string customerId = (string)data["customerID"];
			if (string.IsNullOrEmpty(customerId))
				return Responses.CreateError(ServiceStatusCode.CustomerRequired, "Customer ID required.");

			string orderId = (string)data["orderID"];
			if (string.IsNullOrEmpty(orderId))
				return Responses.CreateError(ServiceStatusCode.RequestError, "Order ID required.");

			ulong nameDMA = DmaManagement.GetNameDMA(pws, customerId);
			
			if (nameDMA == 0)
				return Responses.CreateError(ServiceStatusCode.RequestError, "Not a valid customer.");

			// The AR handle is derived from the customer handle and goes into the request MMD
			// alongside the order handle.
			ulong arDMA = DmaManagement.GetARDMA(pws, nameDMA);

			ulong orderDMA = DmaManagement.GetOrderDMA(pws, orderId);

			if (orderDMA == 0)
				return Responses.CreateError(ServiceStatusCode.DoesNotExist, "Order " + orderId + " does not exist.");

			if (!VerifyUserCanAccessOrder(pws, nameDMA, orderDMA))
				return Responses.CreateError(ServiceStatusCode.NotAuthorized, "User is not authorized to view order.");

			ManagedMMD mmd = ManagedMMD.MakeMMD();
			try
			{
				// The request layout is field 1, slot 0 for the order ID text, relation 1 for the
				// AR handle, and relation 2 for the order handle. FinalizeSalesOrder builds the
				// same layout when it re-reads an order, so the two must stay in step.
				mmd.PutField(1, 0, orderId);
				mmd.PutRelation(1, 0, arDMA);
				mmd.PutRelation(2, 0, orderDMA);

				if (Native.SedSO.DealerGetSalesorder(mmd))
				{
					return Responses.CreateSuccess(JObject.FromObject(SalesOrderFromMMD(mmd)));
				}
				else
				{
					return Responses.CreateError(ServiceStatusCode.CouldNotGetData, "Couldn't get sales order.");
				}
			}
			finally
			{
				ManagedMMD.FreeMMD(mmd.Native);
			}
		}

		/// <summary>
		/// Voids an order after the same ID, existence and ownership checks used by finalize. It
		/// ignores sendUpdates and setupLotInfo, and on success it returns the bare Success
		/// response with no order data.
		/// </summary>
		private string VoidSalesOrder(ManagedPWS pws, JToken data)
		{
			string customerId = (string)data["customerID"];
			if (string.IsNullOrEmpty(customerId))
			{
				Native.Tile0.OutProbe("Sales Orders Service, Finalize Sales Order, no customer id.");
				return Responses.CreateError(ServiceStatusCode.CustomerRequired, "Customer ID required.");
			}

			string orderId = (string)data["orderID"];
			if (string.IsNullOrEmpty(orderId))
			{
				Native.Tile0.OutProbe("Sales Orders Service, Finalize Sales Order, no order id.");
				return Responses.CreateError(ServiceStatusCode.RequestError, "Order ID required.");
			}

			ulong nameDMA = DmaManagement.GetNameDMA(pws, customerId);
			ulong arDMA = DmaManagement.GetARDMA(pws, nameDMA);

			Native.Tile0.OutProbe("Sales Orders Service, Finalize Sales Order, id " + orderId);

			ulong orderDMA = DmaManagement.GetOrderDMA(pws, orderId);

			if (orderDMA == 0)
				return Responses.CreateError(ServiceStatusCode.DoesNotExist, "Order " + orderId + " does not exist. Can not be finalized.");

			if (!VerifyUserCanAccessOrder(pws, nameDMA, orderDMA))
				return Responses.CreateError(ServiceStatusCode.NotAuthorized, "User is not authorized to finalize order.");

			ManagedMMD mmd = ManagedMMD.MakeMMD();
			try
			{
				// This request uses relation subfields 1 through 3 of field 1 instead of the
				// slot-0 layout of SelectSalesOrder. The AR handle, a zero and the order handle
				// are passed in that order.
				mmd.PutRelation(1, 1, arDMA);
				mmd.PutRelation(1, 2, 0);
				mmd.PutRelation(1, 3, orderDMA);

				if (Native.SedSO.DealerVoidSalesorder(mmd))
				{
					return Responses.Success;
				}
				else
				{
					return Responses.CreateError(ServiceStatusCode.GeneralError, "Couldn't finalize sales order.");
				}
			}
			finally
			{
				ManagedMMD.FreeMMD(mmd.Native);
			}
		}

		/// <summary>
		/// Finalizes an order, then optionally sets up lot information for it. The response options
		/// are read only after the finalize succeeds, so a failed finalize ignores them.
		/// </summary>
		private string FinalizeSalesOrder(ManagedPWS pws, JToken data)
		{
			string customerId = (string)data["customerID"];
			if (string.IsNullOrEmpty(customerId))
			{
				Native.Tile0.OutProbe("Sales Orders Service, Finalize Sales Order, no customer id.");
				return Responses.CreateError(ServiceStatusCode.CustomerRequired, "Customer ID required.");
			}

			string orderId = (string)data["orderID"];
			if (string.IsNullOrEmpty(orderId))
			{
				Native.Tile0.OutProbe("Sales Orders Service, Finalize Sales Order, no order id.");
				return Responses.CreateError(ServiceStatusCode.RequestError, "Order ID required.");
			}

			ulong nameDMA = DmaManagement.GetNameDMA(pws, customerId);

			Native.Tile0.OutProbe("Sales Orders Service, Finalize Sales Order, id " + orderId);

			ulong orderDMA = DmaManagement.GetOrderDMA(pws, orderId);

			if (orderDMA == 0)
				return Responses.CreateError(ServiceStatusCode.DoesNotExist, "Order " + orderId + " does not exist. Can not be finalized.");

			if (!VerifyUserCanAccessOrder(pws, nameDMA, orderDMA))
				return Responses.CreateError(ServiceStatusCode.NotAuthorized, "User is not authorized to finalize order.");

			if (Native.SedSO.DealerFinalizeSalesorder(orderDMA, false))
			{
				SalesOrderWebResponse responseType = data["sendUpdates"]?.ToObject<SalesOrderWebResponse>() ?? SalesOrderWebResponse.None;
				bool setupLotInfo = (bool?)data["setupLotInfo"] ?? false;

				if (setupLotInfo)
				{
					// The order is re-read using the same field and relation layout as
					// SelectSalesOrder. This gives SetupLotInfo a SalesOrder to build its response
					// from.
					ManagedMMD mmd = ManagedMMD.MakeMMD();
					try
					{
						ulong arDMA = DmaManagement.GetARDMA(pws, nameDMA);
						mmd.PutField(1, 0, orderId);
						mmd.PutRelation(1, 0, arDMA);
						mmd.PutRelation(2, 0, orderDMA);
						if (Native.SedSO.DealerGetSalesorder(mmd))
						{
							// No submitted order is available here, so null is passed in. In
							// SetupLotInfo, a New response then falls back to returning only
							// orderID, because its diff branch requires a non-null order.
							return SetupLotInfo(pws, orderDMA, responseType, null, SalesOrderFromMMD(mmd));
						}
						// By this point the finalize has already succeeded. A failed re-read
						// therefore returns an error even though the order is finalized.
						return Responses.CreateError(ServiceStatusCode.GeneralError, "Couldn't read the sales order to set up lot info.");
					}
					finally
					{
						ManagedMMD.FreeMMD(mmd.Native);
					}
				}

				return Responses.Success;
			}
			else
			{
				return Responses.CreateError(ServiceStatusCode.GeneralError, "Couldn't finalize sales order.");
			}
		}

		/// <summary>
		/// Appends line items to an existing order after the ID, existence and ownership checks.
		/// Each item's end user and inventory ID are resolved to handles one by one, and those
		/// handles are not tested for zero.
		/// </summary>
		private string AddLineItems(ManagedPWS pws, JToken data)
		{
			string customerId = (string)data["customerID"];
			if (string.IsNullOrEmpty(customerId))
			{
				Native.Tile0.OutProbe("Sales Orders Service, Finalize Sales Order, no customer id.");
				return Responses.CreateError(ServiceStatusCode.CustomerRequired, "Customer ID required.");
			}

			string orderId = (string)data["orderID"];
			if (string.IsNullOrEmpty(orderId))
			{
				Native.Tile0.OutProbe("Sales Orders Service, Finalize Sales Order, no order id.");
				return Responses.CreateError(ServiceStatusCode.RequestError, "Order ID required.");
			}

			ulong nameDMA = DmaManagement.GetNameDMA(pws, customerId);
			ulong orderDMA = DmaManagement.GetOrderDMA(pws, orderId);

			if (orderDMA == 0)
				return Responses.CreateError(ServiceStatusCode.DoesNotExist, "Order " + orderId + " does not exist.");

			if (!VerifyUserCanAccessOrder(pws, nameDMA, orderDMA))
				return Responses.CreateError(ServiceStatusCode.NotAuthorized, "User is not authorized to add line items to order.");

			bool valid = false;

			// A missing or null items token leaves valid false. An empty array passes, because All
			// returns true on an empty list; the native call then receives only the order handle.
			List<LineItem> lineItems = data["items"]?.ToObject<List<LineItem>>();

			if (lineItems != null)
			{
				valid = lineItems.All(i => i.IsValid());
			}

			if (!valid)
				return Responses.CreateError(ServiceStatusCode.RequestError, "Bad order.");

			ManagedMMD mmd = ManagedMMD.MakeMMD();
			try
			{
				mmd.PutRelation(WebSalesOrderFields.SO_number, 0, orderDMA);

				// Line item i goes to subfield i + 1, because subfield 0 holds the order header.
				// For example, the third item (i = 2) is written to subfield 3 of each line field.
				for (int i = 0; i < lineItems.Count; i++)
				{
					LineItem lineItem = lineItems[i];

					ulong endUserDMA = DmaManagement.GetNameDMA(pws, lineItem.EndUser.Id);
					mmd.PutRelation(WebSalesOrderFields.SO_enduser, 1 + i, endUserDMA);
					mmd.PutField(WebSalesOrderFields.SO_enduser, 1 + i, lineItem.EndUser.Id);

					mmd.PutField(WebSalesOrderFields.SO_qty_ordered, 1 + i, lineItem.QuantityOrdered.ToString());

					mmd.PutField(WebSalesOrderFields.SO_uom, 1 + i, lineItem.UnitOfMeasure);

					ulong inventoryItemDMA = DmaManagement.GetInventoryItemDMA(pws, lineItem.InventoryItem.Id);
					mmd.PutRelation(WebSalesOrderFields.SO_inventory, 1 + i, inventoryItemDMA);
					mmd.PutField(WebSalesOrderFields.SO_inventory, 1 + i, lineItem.InventoryItem.Id);

					// Optional text fields are written only when non-empty, so an empty string
					// leaves that subfield unset rather than writing "". SalesOrderToMMD writes
					// these fields unconditionally.
					if(!string.IsNullOrEmpty(lineItem.Packaging))
						mmd.PutField(WebSalesOrderFields.SO_howpak, 1 + i, lineItem.Packaging);

					if (!string.IsNullOrEmpty(lineItem.Description))
						mmd.PutField(WebSalesOrderFields.SO_description, 1 + i, lineItem.Description);

					if (!string.IsNullOrEmpty(lineItem.CornSize))
						mmd.PutField(WebSalesOrderFields.SO_corn_size, 1 + i, lineItem.CornSize);

					if (!string.IsNullOrEmpty(lineItem.Treatment))
						mmd.PutField(WebSalesOrderFields.SO_treatment, 1 + i, lineItem.Treatment);

					if (!string.IsNullOrEmpty(lineItem.Program))
						mmd.PutField(WebSalesOrderFields.SO_program, 1 + i, lineItem.Program);

					if(!string.IsNullOrEmpty(lineItem.UnitPrice))
						mmd.PutField(WebSalesOrderFields.SO_unit_price, 1 + i, lineItem.UnitPrice);
				}

				if (Native.SedSO.DealerAddLineItems(mmd))
				{
					return Responses.Success;
				}
				else
				{
					return Responses.CreateError(ServiceStatusCode.GeneralError, "Could not add line items.");
				}
			}
			finally
			{
				ManagedMMD.FreeMMD(mmd.Native);
			}
		}

		/// <summary>
		/// A null list from GetSalesOrders means the native call failed and becomes an error. A
		/// customer with no orders gets a success response with an empty array.
		/// </summary>
		private string SelectSalesOrderList(ManagedPWS pws, JToken data)
		{
			string customerId = (string)data["customerID"];
			if (string.IsNullOrEmpty(customerId))
				return Responses.CreateError(ServiceStatusCode.CustomerRequired, "Customer Required");

			ulong nameDMA = DmaManagement.GetNameDMA(pws, customerId);
			
			var orders = GetSalesOrders(pws, nameDMA);

			if (orders != null)
				return Responses.CreateSuccess(JArray.FromObject(orders));
			else
				return Responses.CreateError(ServiceStatusCode.CouldNotGetData, "Couldn't get sales order list.");
		}

		/// <summary>
		/// Gathers everything a client needs for one customer in four lookups: common lists, end
		/// users, ship-tos and sales orders. The first lookup that returns null ends the request
		/// with its own error, and the results already gathered are discarded.
		/// </summary>
		private string SelectUserData(ManagedPWS pws, JToken data)
		{
			string customerId = (string)data["customerID"];
			if (string.IsNullOrEmpty(customerId))
				return Responses.CreateError(ServiceStatusCode.CustomerRequired, "Customer Required");

			var nameDMA = DmaManagement.GetNameDMA(pws, customerId);
			// End users and ship-tos are keyed by the AR handle, while sales orders are keyed by
			// the customer's name handle.
			ulong arDMA = DmaManagement.GetARDMA(pws, nameDMA);

			var common = GetCommonItems(pws);
			if (common == null)
				return Responses.CreateError(ServiceStatusCode.CouldNotGetData, "Could not get common data.");
			
			var endUsers = GetEndUsers(pws, arDMA);
			if (endUsers == null)
				return Responses.CreateError(ServiceStatusCode.CouldNotGetData, "Could not get end user list.");

			var shipTos = GetShipToList(pws, arDMA);
			if (shipTos == null)
				return Responses.CreateError(ServiceStatusCode.CouldNotGetData, "Could not get ship to list.");

			var salesOrders = GetSalesOrders(pws, nameDMA);
			if (salesOrders == null)
				return Responses.CreateError(ServiceStatusCode.CouldNotGetData, "Could not get sales order list.");

			// The success payload has exactly four keys, and each holds the same JSON that the
			// matching single-list handler would return.
			var userData = new JObject()
			{
				{ "common", common },
				{ "endUsers", JArray.FromObject(endUsers) },
				{ "shipTos", JArray.FromObject(shipTos) },
				{ "salesOrders", JArray.FromObject(salesOrders) }
			};

			return Responses.CreateSuccess(userData);
		}

		/// <summary>
		/// Needs no payload. It returns the same object that SelectUserData places under "common".
		/// </summary>
		private string SelectListContents(ManagedPWS pws)
		{
			var data = GetCommonItems(pws);

			if (data != null)
				return Responses.CreateSuccess(data);
			else
				return Responses.CreateError(ServiceStatusCode.CouldNotGetData, "Could not get data");
		}

		private string SelectShipToList(ManagedPWS pws, JToken data)
		{
			string customerId = (string)data["customerID"];
			if (string.IsNullOrEmpty(customerId))
				return Responses.CreateError(ServiceStatusCode.CustomerRequired, "Customer Required");

			ulong nameDMA = DmaManagement.GetNameDMA(pws, customerId);
			ulong arDMA = DmaManagement.GetARDMA(pws, nameDMA);

			var shipToList = GetShipToList(pws, arDMA);

			if (shipToList != null)
				return Responses.CreateSuccess(JArray.FromObject(shipToList));
			else
				return Responses.CreateError(ServiceStatusCode.CouldNotGetData, "Could not get ship to list.");
		}

		private string SelectEndUserList(ManagedPWS pws, JToken data)
		{
			string customerId = (string)data["customerID"];
			if (string.IsNullOrEmpty(customerId))
				return Responses.CreateError(ServiceStatusCode.CustomerRequired, "Customer Required");

			ulong nameDMA = DmaManagement.GetNameDMA(pws, customerId);
			ulong arDMA = DmaManagement.GetARDMA(pws, nameDMA);

			var endUsers = GetEndUsers(pws, arDMA);

			if (endUsers != null)
				return Responses.CreateSuccess(JArray.FromObject(endUsers));
			else
				return Responses.CreateError(ServiceStatusCode.CouldNotGetData, "Could not get end user list.");
		}
		#endregion

		#region Helpers

		/// <summary>
		/// Lists the customer's orders. A null return signals native failure, and an empty list
		/// signals no orders; callers rely on that difference.
		/// </summary>
		List<SalesOrderInfo> GetSalesOrders(ManagedPWS pws, ulong nameDMA)
		{
			ManagedMMD mmd = ManagedMMD.MakeMMD();
			try
			{
				mmd.AddRelation(1, 0, nameDMA);

				if (Native.SedSO.DealerListSalesOrders(mmd))
				{
					List<SalesOrderInfo> orders = new List<SalesOrderInfo>();

					// Result rows are counted by the relations on field 1 and sit at subfields 1
					// through count, with subfield 0 holding the customer handle supplied as
					// input.
					int count = mmd.RelationCount(1);

					for (int i = 0; i < count; ++i)
					{
						int index = 1 + i;

						// DateTime.Parse follows the current culture and throws FormatException on
						// an unparseable date, which aborts the whole list. Finalized and Voided
						// are true only when the stored value is exactly 1.
						var so = new SalesOrderInfo()
						{
							OrderId = mmd.GetFieldString(1, index),
							OrderDate = DateTime.Parse(mmd.GetFieldString(2, index)),
							Finalized = mmd.GetField32(3, index) == 1,
							Voided = mmd.GetField32(4, index) == 1
						};

						orders.Add(so);
					}

					return orders;
				}
				else
				{
					return null;
				}
			}
			finally
			{
				ManagedMMD.FreeMMD(mmd.Native);
			}
		}

		/// <summary>
		/// Ship-to rows sit at subfields 1 through SubfieldCount(2), and columns 2 through 9 map to
		/// the SimpleEntity properties. For example, a count of 3 reads subfields 1, 2 and 3.
		/// Native failure returns null.
		/// </summary>
		List<SimpleEntity> GetShipToList(ManagedPWS pws, ulong arDMA)
		{
			ManagedMMD mmd = ManagedMMD.MakeMMD();
			try
			{
				mmd.PutRelation(1, 0, arDMA);
				
				var shipToList = new List<SimpleEntity>();

				if (Native.Get.WebListShipto(mmd))
				{
					int count = mmd.SubfieldCount(2);
					for (int i = 1; i < count + 1; i++)
					{
						var shipTo = new SimpleEntity()
						{
							Id = mmd.GetFieldString(2, i),
							Name = mmd.GetFieldString(3, i),
							Phone = mmd.GetFieldString(4, i),
							Address1 = mmd.GetFieldString(5, i),
							Address2 = mmd.GetFieldString(6, i),
							City = mmd.GetFieldString(7, i),
							State = mmd.GetFieldString(8, i),
							Zip = mmd.GetFieldString(9, i)
						};

						shipToList.Add(shipTo);
					}

					return shipToList;
				}
				else
				{
					return null;
				}
			}
			finally
			{
				ManagedMMD.FreeMMD(mmd.Native);
			}
		}

		/// <summary>
		/// Reads end users using the same columns 2 through 9 as GetShipToList, but counts rows by
		/// the relations on field 2 rather than by subfields.
		/// </summary>
		List<SimpleEntity> GetEndUsers(ManagedPWS pws, ulong arDMA)
		{
			ManagedMMD mmd = ManagedMMD.MakeMMD();
			try
			{
				mmd.PutRelation(1, 0, arDMA);

				if (Native.SedSO.DealerListEndusers(mmd))
				{
					int count = mmd.RelationCount(2);

					var endUsers = new List<SimpleEntity>();

					for (int i = 0; i < count; ++i)
					{
						var endUser = new SimpleEntity()
						{
							Id = mmd.GetFieldString(2, i + 1),
							Name = mmd.GetFieldString(3, i + 1),
							Phone = mmd.GetFieldString(4, i + 1),
							Address1 = mmd.GetFieldString(5, i + 1),
							Address2 = mmd.GetFieldString(6, i + 1),
							City = mmd.GetFieldString(7, i + 1),
							State = mmd.GetFieldString(8, i + 1),
							Zip = mmd.GetFieldString(9, i + 1)
						};

						endUsers.Add(endUser);
					}

					return endUsers;
				}
				else
				{
					return null;
				}
			}
			finally
			{
				ManagedMMD.FreeMMD(mmd.Native);
			}
		}

		/// <summary>
		/// Builds one JSON array per list returned by DealerListAll. Field 1 gives the list name,
		/// lowercased, and field 4 gives its values separated by '|'. For example, a name
		/// "Treatment" with value text "A|B" becomes "treatment": ["A","B"]. An empty value text
		/// yields [""].
		/// </summary>
		JObject GetCommonItems(ManagedPWS pws)
		{
			ManagedMMD mmd = ManagedMMD.MakeMMD();
			try
			{
				if (Native.SedSO.DealerListAll(mmd))
				{
					int count = mmd.SubfieldCount(1);

					var data = new JObject();
					for (int i = 0; i < count; ++i)
					{
						// JObject.Add throws if a key already exists, so two list names that
						// differ only in letter case would abort the call.
						string key = mmd.GetFieldString(1, i + 1).ToLower();
						string[] values = mmd.GetFieldString(4, i + 1).Split('|');
						data.Add(key, JArray.FromObject(values));
					}

					return data;
				}
				else
				{
					return null;
				}
			}
			finally
			{
				ManagedMMD.FreeMMD(mmd.Native);
			}
		}
		#endregion

		#region Lot Info
		private class MissingItem
		{
			// Quantity information for items that could not be added because of not
			// enough quantity know about yet.
			public int LineNumber { get; set; }
			public string InventoryID { get; set; }
			public double Quantity { get; set; }
		}
		/// <summary>
		/// Adds lots to the sales order and builds the response, listing the items for which
		/// there wasn't enough quantity left to create a lot for.
		/// </summary>
		private string SetupLotInfo(ManagedPWS pws, ulong soDMA, SalesOrderWebResponse responseType, NewSalesOrder newSalesOrder, SalesOrder finalSalesOrder)
		{
			// Turns the result of AddLotsToWebSalesorder into a response. There is no try/finally,
			// so each branch frees the MMD itself.
			ManagedMMD mmd = ManagedMMD.MakeMMD();
			int result = Native.SedSO.AddLotsToWebSalesorder(soDMA, mmd);

			if (result == 0)
			{
				// Created sales order and made invoice..
				JObject soObj = new JObject();
				// The same response shape as CreateSalesOrder. The New diff is used only when a
				// submitted order was given; otherwise the response falls back to orderID.
				if (responseType == SalesOrderWebResponse.Full)
					soObj.Add("item", JObject.FromObject(finalSalesOrder));
				else if (responseType == SalesOrderWebResponse.New && newSalesOrder != null)
				{
					soObj.Add("item", newSalesOrder.GetDiff(finalSalesOrder));
				}
				else
					soObj.Add("orderID", finalSalesOrder.OrderId);

				ManagedMMD.FreeMMD(mmd.Native);
				return Responses.CreateSuccess(soObj);
			}
			else if (result == 1) // Shipout warning.
			{
				// else if shipoutWarning, we have to send message that the line item doesn't have enough quantities
				int relationCount = mmd.RelationCount(1);
				var missingItems = new List<MissingItem>();

				StringBuilder logMessage = new StringBuilder();
				logMessage.AppendLine("Items exceed quantity available. Sales order still created. OrderId " + finalSalesOrder.OrderId);

				// Each shortage row i carries the inventory ID in field 1, the line number as
				// relation 2, and the short quantity as a double in field 2. Field 2 is read both
				// as a relation and as a value.
				for (int i = 1; i <= relationCount; i++)
				{
					string itemId = mmd.GetFieldString(1, i);
					ulong lineNumber = mmd.GetRelation(2, i);
					double quantity = mmd.GetFieldDouble(2, i);

					// The line number is narrowed from ulong to int to fit MissingItem.LineNumber.
					var missingItem = new MissingItem()
					{
						LineNumber = (int)lineNumber,
						InventoryID = itemId,
						Quantity = quantity
					};

					missingItems.Add(missingItem);

					logMessage.AppendLine(string.Format(" * Line number: {0} inventory item id: {1} quantity: {2}", lineNumber, itemId, quantity));
				}

				// Although this result is sent as an error, the payload keeps orderID because the
				// order exists. For example, two short lines produce two missingItems entries.
				JObject items = new JObject();
				items.Add("orderID", finalSalesOrder.OrderId);
				items.Add("missingItems", JArray.FromObject(missingItems));

				ManagedMMD.FreeMMD(mmd.Native);
				return Responses.CreateError(SalesOrderStatusCode.ItemsExceedLotQuantity, "Items exceed lot quantity available. Sales order still created.", items);
			}
			else if(result == 2) // Couldn't create Sales Invoice
			{
				// Code 2 also keeps orderID in the payload. Codes 3, 4 and any other value return
				// errors with no payload.
				JObject items = new JObject();
				items.Add("orderID", finalSalesOrder.OrderId);

				ManagedMMD.FreeMMD(mmd.Native);
				return Responses.CreateError(ServiceStatusCode.GeneralError, "Couldn't create Sales Invoice.", items);
			}
			else if(result == 3)
			{
				ManagedMMD.FreeMMD(mmd.Native);
				return Responses.CreateError(ServiceStatusCode.GeneralError, "New order created as closed. This should not happen.");
			}
			else if(result == 4)
			{
				ManagedMMD.FreeMMD(mmd.Native);
				return Responses.CreateError(ServiceStatusCode.GeneralError, "Did not create sales order.");
			}
			else
			{
				ManagedMMD.FreeMMD(mmd.Native);
				return Responses.CreateError(ServiceStatusCode.GeneralError, "Did not create sales order. Unknown error.");
			}
		}

		#endregion

		#region To/From MMD
		/// <summary>
		/// Builds a SalesOrder from an MMD filled by a native call. Header values are read from
		/// subfield 0, and Customer and ShipTo are filled with IDs only.
		/// </summary>
		SalesOrder SalesOrderFromMMD(ManagedMMD mmd)
		{
			var so = new SalesOrder();
			so.OrderId = mmd.GetFieldString(WebSalesOrderFields.SO_number, 0);
			so.OrderDate = DateTime.Parse(mmd.GetFieldString(WebSalesOrderFields.SO_order_date, 0));
			so.Customer = new CustomerName() { Id = mmd.GetFieldString(WebSalesOrderFields.SO_customer, 0) };
			so.ShipTo = new SalesOrderShipTo()
			{
				Id = mmd.GetFieldString(WebSalesOrderFields.SO_ship_to, 0)
			};
			so.ShipVia = mmd.GetFieldString(WebSalesOrderFields.SO_ship_via, 0);
			so.OrderedBy = mmd.GetFieldString(WebSalesOrderFields.SO_ordered_by, 0);
			so.ShipDate = mmd.GetFieldString(WebSalesOrderFields.SO_ship_date, 0);
			so.Comments = mmd.GetFieldString(WebSalesOrderFields.SO_comments, 0);
			so.Zipcode = mmd.GetFieldString(WebSalesOrderFields.SO_zipcode, 0);

			// Sales order status.
			so.Status = (mmd.GetField32(WebSalesOrderFields.SO_finalized, 0) == 1 ? SalesOrderStatuses.Finalized : 0) |
							(mmd.GetField32(WebSalesOrderFields.SO_voided, 0) == 1 ? SalesOrderStatuses.Voided : 0);

			// Sales order line items
			int relationCount = mmd.RelationCount(WebSalesOrderFields.SO_inventory);
			// The number of line items comes from the relation count of SO_inventory, and the
			// items are read from subfields 1 through that count.
			for (int i = 0; i < relationCount; ++i)
			{
				var item = new LineItem();
				item.EndUser = new LineItemEndUser() { Id = mmd.GetFieldString(WebSalesOrderFields.SO_enduser, i + 1) };
				item.QuantityOrdered = mmd.GetField32(WebSalesOrderFields.SO_qty_ordered, i + 1);
				item.UnitOfMeasure = mmd.GetFieldString(WebSalesOrderFields.SO_uom, i + 1);
				item.Packaging = mmd.GetFieldString(WebSalesOrderFields.SO_howpak, i + 1);
				item.Description = mmd.GetFieldString(WebSalesOrderFields.SO_description, i + 1);
				item.CornSize = mmd.GetFieldString(WebSalesOrderFields.SO_corn_size, i + 1);
				item.Treatment = mmd.GetFieldString(WebSalesOrderFields.SO_treatment, i + 1);
				item.Program = mmd.GetFieldString(WebSalesOrderFields.SO_program, i + 1);
				item.InventoryItem = new LineItemInventory()
				{
					Id = mmd.GetFieldString(WebSalesOrderFields.SO_inventory, i + 1),
					Species = mmd.GetFieldString(WebSalesOrderFields.SO_species, i + 1),
					Variety = mmd.GetFieldString(WebSalesOrderFields.SO_variety, i + 1)
				};
				item.UnitPrice = mmd.GetFieldString(WebSalesOrderFields.SO_unit_price, i + 1);

				so.LineItems.Add(item);
			}

			return so;
		}

		/// <summary>
		/// Put mmd into a sales order mode
		/// </summary>
		void SalesOrderToMMD(ManagedPWS pws, ManagedMMD mmd, ulong nameDMA, ulong orderDMA, SalesOrder salesOrder)
		{
			// Writes the header at subfield 0 and the line items at subfields 1 onward, following
			// the same layout that SalesOrderFromMMD reads. The order handle is stored as the
			// SO_number relation so the update call can identify the existing order.
			mmd.PutField(WebSalesOrderFields.SO_number, 0, salesOrder.OrderId);
			mmd.PutRelation(WebSalesOrderFields.SO_number, 0, orderDMA);

			// In a custom format, "/" is replaced by the current culture's date separator. The
			// year is written with only two digits.
			mmd.PutField(WebSalesOrderFields.SO_order_date, 0, salesOrder.OrderDate.ToString("MM/dd/yy"));

			mmd.PutRelation(WebSalesOrderFields.SO_customer, 0, nameDMA);
			mmd.PutField(WebSalesOrderFields.SO_customer, 0, salesOrder.Customer.Id);

			// The ship-to ID is resolved through the same name lookup used for customers and end
			// users.
			ulong shipToDMA = DmaManagement.GetNameDMA(pws, salesOrder.ShipTo.Id);

			mmd.PutRelation(WebSalesOrderFields.SO_ship_to, 0, shipToDMA);
			mmd.PutField(WebSalesOrderFields.SO_ship_to, 0, salesOrder.ShipTo.Id);

			mmd.PutField(WebSalesOrderFields.SO_ship_via, 0, salesOrder.ShipVia);
			mmd.PutField(WebSalesOrderFields.SO_ordered_by, 0, salesOrder.OrderedBy);
			mmd.PutField(WebSalesOrderFields.SO_ship_date, 0, salesOrder.ShipDate);
			mmd.PutField(WebSalesOrderFields.SO_comments, 0, salesOrder.Comments);
			mmd.PutField(WebSalesOrderFields.SO_zipcode, 0, salesOrder.Zipcode);
			// The status flags are written as "1" or "0", mirroring how SalesOrderFromMMD reads
			// them back with a test for 1.
			mmd.PutField(WebSalesOrderFields.SO_finalized, 0, salesOrder.Status.HasFlag(SalesOrderStatuses.Finalized) ? "1" : "0");
			mmd.PutField(WebSalesOrderFields.SO_voided, 0, salesOrder.Status.HasFlag(SalesOrderStatuses.Voided) ? "1" : "0");

			// Every line field is written, even when empty, and unit price is not written here.
			for (int i = 0; i < salesOrder.LineItems.Count; i++)
			{
				LineItem lineItem = salesOrder.LineItems[i];

				ulong endUserDMA = DmaManagement.GetNameDMA(pws, lineItem.EndUser.Id);
				mmd.PutRelation(WebSalesOrderFields.SO_enduser, 1 + i, endUserDMA);
				mmd.PutField(WebSalesOrderFields.SO_enduser, 1 + i, lineItem.EndUser.Id);

				mmd.PutField(WebSalesOrderFields.SO_qty_ordered, 1 + i, lineItem.QuantityOrdered.ToString());
				mmd.PutField(WebSalesOrderFields.SO_uom, 1 + i, lineItem.UnitOfMeasure);

				ulong inventoryItemDMA = DmaManagement.GetInventoryItemDMA(pws, lineItem.InventoryItem.Id);
				mmd.PutRelation(WebSalesOrderFields.SO_inventory, 1 + i, inventoryItemDMA);
				mmd.PutField(WebSalesOrderFields.SO_inventory, 1 + i, lineItem.InventoryItem.Id);

				mmd.PutField(WebSalesOrderFields.SO_howpak, 1 + i, lineItem.Packaging);
				mmd.PutField(WebSalesOrderFields.SO_description, 1 + i, lineItem.Description);
				mmd.PutField(WebSalesOrderFields.SO_corn_size, 1 + i, lineItem.CornSize);
				mmd.PutField(WebSalesOrderFields.SO_treatment, 1 + i, lineItem.Treatment);
				mmd.PutField(WebSalesOrderFields.SO_program, 1 + i, lineItem.Program);
			}
		}

		/// <summary>
		/// Unlike SalesOrderToMMD, this has no order handle and passes OrderDate through as the
		/// client sent it. An empty OrderID leaves SO_number unset, and unit price is written for
		/// each line item.
		/// </summary>
		void NewSalesOrderToMMD(ManagedPWS pws, ManagedMMD mmd, ulong nameDMA, NewSalesOrder salesOrder)
		{
			// Get things into the sales order mmd
			if (salesOrder.OrderID.Length > 0)
				mmd.PutField(WebSalesOrderFields.SO_number, 0, salesOrder.OrderID);

			mmd.PutField(WebSalesOrderFields.SO_order_date, 0, salesOrder.OrderDate);

			mmd.PutRelation(WebSalesOrderFields.SO_customer, 0, nameDMA);
			mmd.PutField(WebSalesOrderFields.SO_customer, 0, salesOrder.CustomerID);

			ulong shipToDMA = DmaManagement.GetNameDMA(pws, salesOrder.ShipToID);

			mmd.PutRelation(WebSalesOrderFields.SO_ship_to, 0, shipToDMA);
			mmd.PutField(WebSalesOrderFields.SO_ship_to, 0, salesOrder.ShipToID);

			mmd.PutField(WebSalesOrderFields.SO_ship_via, 0, salesOrder.ShipVia);
			mmd.PutField(WebSalesOrderFields.SO_ordered_by, 0, salesOrder.OrderedBy);
			mmd.PutField(WebSalesOrderFields.SO_ship_date, 0, salesOrder.ShipDate);
			mmd.PutField(WebSalesOrderFields.SO_comments, 0, salesOrder.Comments);
			mmd.PutField(WebSalesOrderFields.SO_zipcode, 0, salesOrder.Zipcode);

			// Custom data pairs fill matching subfields of the key and value fields starting at 1,
			// in enumeration order. For example, two pairs land at subfields 1 and 2 of both
			// fields.
			if (salesOrder.CustomData != null)
			{
				// Custom key-value pair system.
				int i = 1;
				foreach (var pair in salesOrder.CustomData)
				{
					mmd.PutField(WebSalesOrderFields.SO_customDataKey, i, pair.Key);
					mmd.PutField(WebSalesOrderFields.SO_customDataValue, i, pair.Value);
					i++;
				}
			}

			for (int i = 0; i < salesOrder.LineItems.Count; i++)
			{
				LineItem lineItem = salesOrder.LineItems[i];

				ulong endUserDMA = DmaManagement.GetNameDMA(pws, lineItem.EndUser.Id);
				mmd.PutRelation(WebSalesOrderFields.SO_enduser, 1 + i, endUserDMA);
				mmd.PutField(WebSalesOrderFields.SO_enduser, 1 + i, lineItem.EndUser.Id);

				mmd.PutField(WebSalesOrderFields.SO_qty_ordered, 1 + i, lineItem.QuantityOrdered.ToString());
				mmd.PutField(WebSalesOrderFields.SO_uom, 1 + i, lineItem.UnitOfMeasure);

				ulong inventoryItemDMA = DmaManagement.GetInventoryItemDMA(pws, lineItem.InventoryItem.Id);
				mmd.PutRelation(WebSalesOrderFields.SO_inventory, 1 + i, inventoryItemDMA);
				mmd.PutField(WebSalesOrderFields.SO_inventory, 1 + i, lineItem.InventoryItem.Id);

				mmd.PutField(WebSalesOrderFields.SO_howpak, 1 + i, lineItem.Packaging);
				mmd.PutField(WebSalesOrderFields.SO_description, 1 + i, lineItem.Description);
				mmd.PutField(WebSalesOrderFields.SO_corn_size, 1 + i, lineItem.CornSize);
				mmd.PutField(WebSalesOrderFields.SO_treatment, 1 + i, lineItem.Treatment);
				mmd.PutField(WebSalesOrderFields.SO_program, 1 + i, lineItem.Program);
				mmd.PutField(WebSalesOrderFields.SO_unit_price, 1 + i, lineItem.UnitPrice);
			}
		}
		#endregion
		/// <summary>
		/// Loads the order record and grants access only when its relation 1, slot 0 equals the
		/// customer's name handle. An application ID of 0 on the session is replaced by 1 before
		/// loading, and the loaded MMD is freed in the finally block.
		/// </summary>
		bool VerifyUserCanAccessOrder(ManagedPWS pws, ulong nameDMA, ulong orderDMA)
		{
			ushort applID = pws.dbapl;

			if (applID == 0)
				applID = 1;

			ManagedMMD mmd = Belrelor.ManagedMMD.GetMMD(applID, orderDMA);
			try
			{
				return mmd.GetRelation(1, 0) == nameDMA;
			}
			finally
			{
				ManagedMMD.FreeMMD(mmd.Native);
			}
		}
	}
}
