/*
 * Handles image upload requests. Route accepts only the AddImage method. AddImage checks the
 * request, decodes its Base64 bytes, re-encodes them as PNG, fills a new image record with the PNG
 * and the request's name and description, and files that record. Input that cannot be read as an
 * image gets a bad-request error, and the new record is freed.
 */
using Newtonsoft.Json.Linq;
using Brirero.Pilot.DocumentScanner;
using Belrelor;
using Belrelor.Records;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Security.Claims;
using WebServices.Models;

namespace WebServices.Services
{
    class ImageService : IWebService
    {
        public string Route(ManagedPWS pws, string method, JToken data, ClaimsPrincipal claimsPrincipal)
        {
            if (data == null)
                return Responses.CreateError("Bad Request");

            // The method match ignores case, so "addimage" also reaches AddImage.
            if (method.Equals("AddImage", System.StringComparison.InvariantCultureIgnoreCase))
            {
                return AddImage(pws, data);
            }

            return WebServices.Responses.CreateError("Bad Request");
        }

        private string AddImage(ManagedPWS pws, JToken data)
        {
            var request = data.ToObject<ImageData>();
            if (request == null)
                return Responses.CreateError(ImageStatusCode.BadRequest, "No data given");

            if (string.IsNullOrEmpty(request.Name))
                return Responses.CreateError(ImageStatusCode.BadRequest, "No name given");

            if (string.IsNullOrEmpty(request.ImageBytes))
                return Responses.CreateError(ImageStatusCode.BadRequest, "No image bytes given");

            // The record is created before the bytes are decoded, so the failure path below has to
            // free it.
            var imageMMD = ManagedMMD.MakeMMD(pws.dbapl, ManagedGlobalDatabases.ImageFile(pws.dbapl));

            var imageBytes = Convert.FromBase64String(request.ImageBytes);

            //Some images are not storable, this is how we check
            try
            {
                using (MemoryStream source = new MemoryStream(imageBytes))
                {
                    using (MemoryStream png = new MemoryStream())
                    {
                        // Because validateImageData is true, malformed image data throws here and
                        // lands in the catch. Any readable format is re-saved as PNG, and those
                        // PNG bytes are what FillData receives along with the "png" type.
                        using (Image image = Image.FromStream(source, false, true))
                            image.Save(png, ImageFormat.Png);
                        ImageScanningService.FillData(imageMMD, png.ToArray(), request.Name, request.Description, "png");

                    }
                }
            }
            catch (Exception)
            {
                ManagedMMD.FreeMMD(imageMMD.Native);
                return Responses.CreateError(ImageStatusCode.BadRequest, "Not a storable image");
            }

            Belrelor.Image.ImageManagementService.FileImage(pws, imageMMD);
            return Responses.Success;
        }
    }
}
