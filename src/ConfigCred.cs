/*
 * Holds the tenant, client and domain details for one side of a migration, plus a wrapper that
 * pairs a job's source and destination credentials.
 */
namespace CommonAPI
{
    public class Credential
    {
        public string TenantId { get; set; }
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public string Domain { get; set; }
        public string Id { get; set; }
        public bool isAddedLocally { get; set; } = false;
    }

    public class JobCredentialWrapper
    {
        public Credential Source { get; set; }
        public Credential Destination { get; set; }
    }

}
