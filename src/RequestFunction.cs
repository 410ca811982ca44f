/*
 * Target service and method, deserialized from a request's "function" object.
 */
namespace WebServices {
	public class RequestFunction
	{
		public string Class { get; set; }
		public string Method { get; set; }
	}
}
