/*
 * Holds an image's name, its description and its content, with the content kept as a string.
 */
namespace WebServices.Models
{
	internal class ImageData
	{
		public string Name { get; set; }
		public string Description { get; set; }
		public string ImageBytes { get; set; }
	}
}
