/*
 * Wraps another IRepository, encrypting values with a fixed key on Save and decrypting them on
 * read, so the inner repository is only given encrypted text.
 */
using Go.Storage.Helpers;

namespace Go.Storage.Repositories
{
	public class EncryptedRepository : IRepository
	{
		public const string EncryptionKey = "ENCRYPTION_KEY_PLACEHOLDER";

        private readonly IRepository repository;

		public EncryptedRepository(IRepository repository)
		{
			this.repository = repository;
		}

		public string GetStringValue(string name)
		{
			var encryptedText = repository.GetStringValue(name);
			// Missing or empty stored text returns null instead of reaching Decrypt.
			if (string.IsNullOrEmpty(encryptedText))
			{
				return null;
			}
			
			return EncryptionHelper.Decrypt(EncryptionKey, encryptedText);
		}

		public void Save(string name, string value)
		{
			var encrypted = EncryptionHelper.Encrypt(EncryptionKey, value);
			repository.Save(name, encrypted);
		}
	}
}
