/*
 * Checks image upload and purchase invoice lookup. AddImage is given a tiny bitmap built in
 * memory. The stored record is then read back through the odata IMAGEs set to confirm it became a
 * PNG of the same size. The invoice test checks lookup by number and each refusal message.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace WebServices.Tests
{
	public class ImageAndInvoiceTests
	{
		/// <summary>A 3 by 2 pixel, 24-bit BMP.</summary>
		private static string Bitmap()
		{
			// 54 header bytes plus two rows of 12 bytes: three 3-byte pixels padded to a multiple
			// of four; the pixel bytes stay zero.
			var bytes = new byte[54 + 2 * 12];
			var w = new BinaryWriter(new MemoryStream(bytes));
			// BinaryWriter writes little-endian integers, the byte order BMP headers use.
			w.Write((byte)'B'); w.Write((byte)'M'); w.Write(bytes.Length); w.Write(0); w.Write(54);
			w.Write(40); w.Write(3); w.Write(2); w.Write((short)1); w.Write((short)24); w.Write(0); w.Write(24);
			return Convert.ToBase64String(bytes);
		}

		/// <summary>
		/// Answers null when no image has that name, which lets the refusal test prove nothing was
		/// stored.
		/// </summary>
		private static JToken StoredImage(string name)
			=> Web.Ok("odata", "get", "IMAGEs?$select=Name,Description,Format,Data")["value"].SingleOrDefault(i => (string)i["Name"] == name);

		[Fact]
		public void AddImageStoresTheImageAsPng()
		{
			Assert.Equal("success", (string)Web.Call("image", "AddImage", new JObject { ["Name"] = "swatch", ["Description"] = "red", ["ImageBytes"] = Bitmap() })["status"]);
			var stored = StoredImage("swatch");
			Assert.Equal("png", (string)stored["Format"]);
			var png = Convert.FromBase64String((string)stored["Data"]);
			// Bytes 1 to 3 of a PNG signature spell PNG. Bytes 19 and 23 are the low bytes of the
			// big-endian IHDR width and height, so the 3 by 2 size survived conversion.
			Assert.Equal("PNG", System.Text.Encoding.ASCII.GetString(png, 1, 3));
			Assert.Equal(3, png[19]);
			Assert.Equal(2, png[23]);
		}

		[Fact]
		public void AddImageRefusesBytesThatAreNoImageAndMissingParts()
		{
			Assert.Equal("Not a storable image", Web.Error("image", "AddImage", new JObject { ["Name"] = "junk", ["ImageBytes"] = Convert.ToBase64String(new byte[] { 1, 2, 3, 4 }) }));
			// A refused upload must leave no image behind.
			Assert.Null(StoredImage("junk"));
			Assert.Equal("No name given", Web.Error("image", "AddImage", new JObject { ["ImageBytes"] = Bitmap() }));
			Assert.Equal("No image bytes given", Web.Error("image", "AddImage", new JObject { ["Name"] = "empty" }));
			// A null body gets its own message, separate from the missing-field checks.
			Assert.Equal("No data given", Web.Error("image", "AddImage", null));
		}

		[Fact]
		public void SelectPurchaseInvoiceFindsTheInvoiceByNumber()
		{
			// The lookup is given pi-501 in lower case and answers the id as PI-501.
			Assert.Equal("PI-501", (string)Web.Ok("purchaseInvoice", "select_purchaseInvoice", new JObject { ["Id"] = "pi-501" })["Id"]);
			Assert.Equal("Purchase invoice PI-999 does not exist.", Web.Error("purchaseInvoice", "select_purchaseInvoice", new JObject { ["Id"] = "PI-999" }));
			Assert.Equal("Purchase invoice id required.", Web.Error("purchaseInvoice", "select_purchaseInvoice", new JObject { ["Id"] = "" }));
		}
	}
}
