// Stand-in for the signing library SignLib (the maker's own library, which no registry serves):
// the option types that ASiC Signer sets on AsicSignature. Only the members that ASiC Signer uses.
namespace SignLib
{
    public enum HashAlgorithm { Sha256, Sha384, Sha512 }
}

namespace SignLib.Xml
{
    public enum XadesSignatureStandard { Xades, XadesT, XadesLT, XadesLTA }

    public enum XadesLtvLevel { IncludeOcspResponses, IncludeCrlResponses, IncludeCrlAndOcspResponses, IncludeNothing }

    public enum XadesCommitmentType { None, ProofOfOrigin, ProofOfReceipt, ProofOfDelivery, ProofOfSender, ProofOfApproval, ProofOfCreation }

    public class XadesProductionPlace
    {
        public string City;
        public string StreetAddress;
        public string StateOrProvince;
        public string PostalCode;
        public string CountryName;
    }
}

namespace SignLib.Timestamping
{
    public class TimestampSettings
    {
        public System.Uri ServerUrl;
        public string UserName;
        public string Password;
        public System.Security.Cryptography.Oid PolicyOid;
        public bool UseNonce;
        public SignLib.HashAlgorithm HashAlgorithm;
    }
}
