using System.Text.RegularExpressions;

/// <summary>
/// What account names, addresses and links must look like.
/// </summary>
public static class Validation
{
	public const int UserNameMinLength = 3;
	public const int UserNameMaxLength = 15;

	public static bool _EmailFormat(string email)
	{
		return email != null && Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
	}

	/// <summary>
	/// A user name has 3 to 15 letters, digits and underscores.
	/// </summary>
	public static bool _UserNameFormat(string name)
	{
		return name != null && name.Length >= UserNameMinLength && name.Length <= UserNameMaxLength && _UserNameFormatInvalidCharacters(name);
	}

	/// <summary>
	/// True when the name holds only letters, digits and underscores.
	/// </summary>
	public static bool _UserNameFormatInvalidCharacters(string name)
	{
		return name != null && Regex.IsMatch(name, @"^\w*$");
	}

	/// <summary>
	/// A link without its scheme gets http.
	/// </summary>
	public static string ValidateUrl(string url)
	{
		if (string.IsNullOrEmpty(url) || url.Contains("://"))
			return url;
		return "http://" + url;
	}
}
