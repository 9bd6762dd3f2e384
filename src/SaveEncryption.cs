using System.Security.Cryptography;

/// <summary>
/// Base of EncryptedReader and EncryptedWriter: one fixed-key AES cipher (CBC, PKCS7 padding) shared by
/// the save files and the packed data tables. SetCryptoKey must run before the algorithm is used.
/// </summary>
public class SaveEncryption
{
	private static readonly byte[] CryptoKey = new byte[]
	{
		0x50, 0x68, 0x53, 0x61, 0x76, 0x65, 0x4B, 0x65, 0x79, 0x2D, 0x32, 0x30, 0x31, 0x35, 0x2D, 0x41,
		0x13, 0x37, 0x5C, 0xA1, 0x0E, 0x7F, 0x22, 0x9B, 0x48, 0xD3, 0x61, 0x04, 0xEE, 0x2A, 0x90, 0x3D
	};
	private static readonly byte[] CryptoIV = new byte[]
	{
		0x49, 0x56, 0x2D, 0x50, 0x68, 0x53, 0x61, 0x76, 0x65, 0x2D, 0x30, 0x31, 0x7A, 0x33, 0xC4, 0x58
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
