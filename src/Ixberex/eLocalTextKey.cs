namespace Ixberex
{
    /// <summary>
    /// Localisation keys; a member's name is its I2 term. END means "no key".
    /// </summary>
    public enum eLocalTextKey
    {
        END,
    }
}
