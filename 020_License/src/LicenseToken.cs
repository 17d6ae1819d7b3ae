using System;

/// <summary>
/// Immutable token. ExpiresAt stays null when no positive lifetime was given.
/// </summary>
internal class LicenseToken
{
    private readonly string key;

    public string Key => key;

    private readonly string signature;
    public string Signature => signature;

    private readonly DateTime issuedAt;
    public DateTime IssuedAt => issuedAt;

    private readonly DateTime? expiresAt;
    public DateTime? ExpiresAt => expiresAt;

    public LicenseToken(string key, string signature, DateTime issuedAt, int lifetimeSeconds)
    {
        this.key = key;
        if (lifetimeSeconds > 0)
        {
            {
                // The expiry is converted to local time but IssuedAt is kept as passed, so the two
                // may differ in Kind.
                DateTime expiry = issuedAt.AddSeconds(lifetimeSeconds);
                this.expiresAt = expiry.ToLocalTime();
            }
        }

        this.signature = signature;

        this.issuedAt = issuedAt;
    }
}
