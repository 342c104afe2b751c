// Prime31 stand-in: the verb of a Facebook graph request.
namespace Prime31
{
	public enum HTTPVerb
	{
		GET,
		POST,
		DELETE
	}
}
