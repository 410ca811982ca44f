/*
 * The program's shared sales-order models, as the sales-order services read and write them.
 * SalesOrder is a stored order read back from the host, NewSalesOrder an order sent in to be
 * created, and SalesOrderInfo one row of an order list.
 */
using System;
using System.Collections.Generic;

namespace Pilot.Shared.Models
{
	[Flags]
	public enum SalesOrderStatuses
	{
		Open = 0,
		Finalized = 1,
		Voided = 2
	}

	/// <summary>Units of measure, in the order of the codes that UnitOfMeasureExtensions reads.</summary>
	public enum UnitOfMeasure
	{
		LB,
		OZ,
		TN,
		KG,
		GAL,
		STND,
		MBU,
		CWT,
		CAR,
		UNIT,
		BOL,
		SKD,
		BAG,
		BUSH
	}

	public class CustomerName
	{
		public string Id { get; set; }
	}

	public class SalesOrderShipTo
	{
		public string Id { get; set; }
	}

	public class LineItemEndUser
	{
		public string Id { get; set; }
	}

	public class LineItemInventory
	{
		public string Id { get; set; }
		public string Species { get; set; }
		public string Variety { get; set; }
	}

	public class LineItem
	{
		public LineItemEndUser EndUser { get; set; }
		public LineItemInventory InventoryItem { get; set; }
		public int QuantityOrdered { get; set; }
		public string UnitOfMeasure { get; set; }
		public string Packaging { get; set; }
		public string Description { get; set; }
		public string CornSize { get; set; }
		public string Treatment { get; set; }
		public string Program { get; set; }
		public string UnitPrice { get; set; }
	}

	public class SalesOrder
	{
		public string OrderId { get; set; }
		public DateTime OrderDate { get; set; }
		public CustomerName Customer { get; set; }
		public SalesOrderShipTo ShipTo { get; set; }
		public string ShipVia { get; set; }
		public string OrderedBy { get; set; }
		public string ShipDate { get; set; }
		public string Comments { get; set; }
		public string Zipcode { get; set; }
		public SalesOrderStatuses Status { get; set; }
		public List<LineItem> LineItems { get; set; } = new List<LineItem>();
	}

	public class NewSalesOrder
	{
		public string OrderID { get; set; } = "";
		public string OrderDate { get; set; }
		public string CustomerID { get; set; }
		public string ShipToID { get; set; }
		public string ShipVia { get; set; }
		public string OrderedBy { get; set; }
		public string ShipDate { get; set; }
		public string Comments { get; set; }
		public string Zipcode { get; set; }
		public Dictionary<string, string> CustomData { get; set; }
		public List<LineItem> LineItems { get; set; } = new List<LineItem>();
	}

	public class SalesOrderInfo
	{
		public string OrderId { get; set; }
		public DateTime OrderDate { get; set; }
		public bool Finalized { get; set; }
		public bool Voided { get; set; }
	}
}
