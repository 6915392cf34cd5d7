/*
 * Holds one asymmetric key in a settable property; null is accepted and nothing is validated.
 */
using System.Security.Cryptography;

[___0__(15)]
class KeyHolder {
    private AsymmetricAlgorithm key;

    public AsymmetricAlgorithm Key {
        get {
            return key;
        }
        set {
            key = value;
        }
    }
}
