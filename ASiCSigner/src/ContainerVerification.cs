/*
 * Runs the library's signature count and whole-container check, and records the outcome in plain
 * fields instead of throwing, so callers get a validity flag, an error text and the count.
 */
namespace ASiCSigner
{
	internal sealed class ContainerVerification
	{
		public bool IsValid;
		public int SignaturesCount;
		public string Error;

		internal static ContainerVerification Verify(SignLib.Asic.AsicSignature asic, string container)
		{
			var result = new ContainerVerification();
			try
			{
				result.SignaturesCount = asic.GetNumberOfSignatures(container);
				// A container with no signatures is reported as not valid, with IsValid left
				// false, and the full verification is not called.
				if(result.SignaturesCount == 0)
				{
					result.Error = "the container has no signature.";
					return result;
				}

				result.IsValid = asic.VerifyDigitalSignature(container);
				if(!result.IsValid) result.Error = "at least one signature of the container is not valid, or the container has files that are not signed by all the signatures.";
			}
			catch(System.NotSupportedException ex)
			{
				result.IsValid = false;
				result.Error = "the container cannot be verified: " + ex.Message;
			}
			catch(System.Exception ex)
			{
				result.IsValid = false;
				result.Error = "the container cannot be read: " + ex.Message;
			}
			return result;
		}
	}
}
