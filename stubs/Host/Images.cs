/*
 * Stand-in for the host's image services: ImageScanningService fills an image record from PNG
 * bytes (name, description, format, size read from the PNG header, and the bytes themselves), and
 * ImageManagementService files the record in the image file.
 */
using System;
using Belrelor;
using Belrelor.Records.FieldIndices;

namespace Brirero.Pilot.DocumentScanner
{
	public static class ImageScanningService
	{
		public static void FillData(ManagedMMD image, byte[] data, string name, string description, string format)
		{
			// A PNG holds its width and height as big-endian words at bytes 16 and 20.
			if (data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
				throw new ArgumentException("Not a PNG image.");
			int width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			int depth = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			image.PutField(ImageFields.Fields.Name, 0, name);
			image.PutField(ImageFields.Fields.Description, 0, description ?? "");
			image.PutField(ImageFields.Fields.Format, 0, format);
			image.PutField(ImageFields.Fields.Data, 0, Convert.ToBase64String(data));
			image.PutFixedField32(ImageFields.FixedFields.Width, width);
			image.PutFixedField32(ImageFields.FixedFields.Depth, depth);
			image.PutFixedField32(ImageFields.FixedFields.Size, data.Length);
		}
	}
}

namespace Belrelor.Image
{
	public static class ImageManagementService
	{
		/// <summary>Saves a filled image record in the image file and frees it; a record with no image data is only freed.</summary>
		public static ulong FileImage(ManagedPWS pws, ManagedMMD image)
		{
			ulong dma = 0;
			if (image.GetFieldString(ImageFields.Fields.Data, 0).Length > 0)
				dma = ManagedMMD.SaveMMD(pws.dbapl, image.Native);
			ManagedMMD.FreeMMD(image.Native);
			return dma;
		}
	}
}
