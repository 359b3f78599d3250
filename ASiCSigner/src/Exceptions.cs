/*
 * Defines the application's error types. All of them derive from CryptographicException, so a
 * catch of that type also catches these. The command line tells them apart by type, for example
 * skipping a container on NoArchiveTimestampException.
 */
namespace ASiCSigner
{
	public class CertificateValidityException : System.Security.Cryptography.CryptographicException
	{
		public CertificateValidityException(string message) : base(message) { }
	}

	public class SignatureVerificationException : System.Security.Cryptography.CryptographicException
	{
		/// <summary>
		/// The reason is placed inside parentheses in a fixed sentence, so callers pass a clause
		/// such as "the container has 2 signatures instead of 3".
		/// </summary>
		public SignatureVerificationException(string reason) : base("The container was created, but it is not valid when it is verified (" + reason + "). The container was not saved; an existing destination file was not changed.") { }
	}

	public class ContainerNotValidException : System.Security.Cryptography.CryptographicException
	{
		public ContainerNotValidException(string message) : base(message) { }
	}

	public class NoArchiveTimestampException : System.Security.Cryptography.CryptographicException
	{
		public NoArchiveTimestampException() : base("The container has no XAdES-B-LTA signature (archive time-stamp): only the XAdES-B-LTA signatures can be extended with a new archive time-stamp.") { }
	}

	public class PinRejectedException : System.Security.Cryptography.CryptographicException
	{
		/// <summary>
		/// The smart card's exception is kept as the inner exception, so its details stay
		/// available.
		/// </summary>
		public PinRejectedException(System.Exception innerException) : base("The PIN was rejected by the smart card and it is not used again until the application is restarted, to avoid blocking the smart card. Check the PIN in the Digital Certificate settings.", innerException) { }
	}
}
