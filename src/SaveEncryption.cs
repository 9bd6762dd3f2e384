using System.Security.Cryptography;

/// <summary>
/// Base of EncryptedReader and EncryptedWriter: one fixed-key AES cipher (CBC, PKCS7 padding) shared by
/// the save files and the packed data tables. SetCryptoKey must run before the algorithm is used.
/// </summary>
public class SaveEncryption
{
	private static readonly byte[] CryptoKey = new byte[]
	{
		0x8F, 0x2C, 0xE5, 0x79, 0x8E, 0x45, 0x57, 0x17, 0x2E, 0x28, 0x71, 0xD1, 0x2F, 0x81, 0x7A, 0x16,
		0x18, 0x64, 0x25, 0xA3, 0x5A, 0x11, 0xC8, 0xB8, 0xA1, 0x48, 0x25, 0x67, 0x87, 0x32, 0xB0, 0xB8
	};
	private static readonly byte[] CryptoIV = new byte[]
	{
		0xE2, 0x56, 0x8D, 0x4C, 0x3A, 0x60, 0x9E, 0xAE, 0x36, 0x68, 0x12, 0x19, 0x6B, 0x96, 0x39, 0xD9
	};

	protected SymmetricAlgorithm algorithm;

	protected void SetCryptoKey()
	{
		if (algorithm == null)
		{
			algorithm = Aes.Create();
		}
		algorithm.Mode = CipherMode.CBC;
		algorithm.Padding = PaddingMode.PKCS7;
		algorithm.Key = CryptoKey;
		algorithm.IV = CryptoIV;
	}
}
