/*
 * Encrypts request objects and decrypts server replies with a random 32-character session key. It
 * also turns error statuses in replies into popups and scene changes. The first read of SSSK or
 * Base64SSK creates the key lazily and RSA-encrypts it with the embedded public key, giving
 * Base64SSK. Outgoing data is MsgPack-packed, encrypted with Rijndael CBC under a fresh random IV,
 * and returned as Base64 of the IV followed by the ciphertext. DecryptWWW splits that layout apart
 * and then checks the reply's result field.
 */
using System;
using UnityEngine;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Reflection;
using Org.BouncyCastle.OpenSsl;

namespace Common
{
	public static class WWWEncryption
	{
		private const string PUB_KEY = "-----BEGIN PUBLIC KEY-----\n" +
			"\t\t                               MIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEAyoJ6cgw351yZQaK7b1tX\n" +
				"\t\t                               c8WtN5eHYR1wlfHARx7yY5c9We5lqvr/fKUb09+8Cx1nsfSiT38tZ03JY2IxPoxg\n" +
				"\t\t                               D2jKwNcOiM/oay7+mNKSwixtJhJfDyotGJiX83ESG7boj1/5ltHQxmJyp+UwJg2j\n" +
				"\t\t                               xNitMMx9EcEF5uunIeuALcF37mn5bSciDylORbL7nNv4RoeTvtCmhaSsBkugI4o1\n" +
				"\t\t                               1Fgu9Ew3+gBlkci440AhwYYGc7QiAh7tHadJUAt80hGAbao14jOiGzBHkHY2fcAh\n" +
				"\t\t                               L0Ir4x7SYeEUtQ9Lkzg+PtuyaSfvoswHrpB03fvEoXQHzIVXspv+bN7lG5xsEcix\n" +
				"\t\t                               jwIDAQAB\n" +
				"\t\t                               -----END PUBLIC KEY-----";

		private const string PASSWORD_CHARS = "0123456789abcdefghijklmnopqrstuvwxyz";

		private static readonly RNGCryptoServiceProvider sRandom = new RNGCryptoServiceProvider();

		/// <summary>
		/// CreateSSK always sets sSSK and base64SSK together, and nothing here clears them, so
		/// every later request and reply uses the same key.
		/// </summary>
		private static string sSSK;
		private static string base64SSK;

		private static RijndaelManaged GetRindealManaged()
		{
			RijndaelManaged crypt = new RijndaelManaged();
			crypt.Padding = PaddingMode.PKCS7;
			crypt.Mode = CipherMode.CBC;
			// A 256-bit key and a 256-bit block mean the key and the IV must each be exactly 32
			// bytes. GenerateKey's 32 ASCII characters encode to exactly 32 UTF-8 bytes.
			crypt.KeySize = 256;
			crypt.BlockSize = 256;

			return crypt;
		}

		public static string EncryptWWW(object dataClass)
		{
			MsgPack.ObjectPacker objectPacker = new MsgPack.ObjectPacker();
			byte[] objBytes = objectPacker.Pack(dataClass);

			// A fresh IV on every call means encrypting the same object twice gives different
			// output.
			string IV = GenerateKey();

			RijndaelManaged crypt = GetRindealManaged();

			byte[] bytesKey = new byte[0];
			byte[] bytesIV = new byte[0];

			bytesKey = Encoding.UTF8.GetBytes(SSSK);
			bytesIV = Encoding.UTF8.GetBytes(IV);

			ICryptoTransform encryptor = crypt.CreateEncryptor(bytesKey, bytesIV);
			MemoryStream encryptMemoryStream = new MemoryStream();

			//初期化ベクトルを先頭に格納
			encryptMemoryStream.Write(bytesIV, 0, 32);

			// The IV is written before the CryptoStream wraps the stream, so the output is 32 IV
			// bytes and then the ciphertext, the layout DecryptWWW splits at offset 32.
			CryptoStream encryptCryptoStream = new CryptoStream(encryptMemoryStream, encryptor, CryptoStreamMode.Write);
			encryptCryptoStream.Write(objBytes, 0, objBytes.Length);
			encryptCryptoStream.FlushFinalBlock();


			byte[] resultBytes = encryptMemoryStream.ToArray();
			return Convert.ToBase64String(resultBytes);
		}

		/// <summary>
		/// Uses the same layout as EncryptWWW, but the plaintext is the UTF-8 bytes of
		/// StaticManager.clLOGIN instead of a packed object.
		/// </summary>
		public static string EncryptSSK()
		{
			string IV = GenerateKey();

			RijndaelManaged crypt = GetRindealManaged();

			byte[] bytesKey = new byte[0];
			byte[] bytesIV = new byte[0];

			bytesKey = Encoding.UTF8.GetBytes(SSSK);
			bytesIV = Encoding.UTF8.GetBytes(IV);

			ICryptoTransform encryptor = crypt.CreateEncryptor(bytesKey, bytesIV);
			MemoryStream encryptMemoryStream = new MemoryStream();

			//初期化ベクトルを先頭に格納
			encryptMemoryStream.Write(bytesIV, 0, 32);

			CryptoStream encryptCryptoStream = new CryptoStream(encryptMemoryStream, encryptor, CryptoStreamMode.Write);

			Byte[] byteBuf = System.Text.Encoding.UTF8.GetBytes(StaticManager.clLOGIN);
			encryptCryptoStream.Write(byteBuf, 0, byteBuf.Length);
			encryptCryptoStream.FlushFinalBlock();

			byte[] resultBytes = encryptMemoryStream.ToArray();
			return Convert.ToBase64String(resultBytes);
		}

		/// <summary>
		/// Every failure ends in a new plain Exception for the caller, so an error reply never
		/// yields a value. That includes bad Base64, a reply under 32 bytes (negative array size),
		/// a padding error and a handled status.
		/// </summary>
		public static Type DecryptWWW<Type>(string wwwText, bool titleThrow = true)
		{
			try
			{
				// BASE64ストリングをバイト型配列に
				byte[] wwwByte = Convert.FromBase64String(wwwText);

				//RijndaelManagedクラスは、RijndaelアルゴリズムのC#実装で、AES（Advanced Encryption Standard）アルゴリズムを実装します。
				//RijndaelAlgorithmクラスから派生します。
				RijndaelManaged crypt = GetRindealManaged();
				// This reads sSSK directly, not through SSSK, so a session key must already exist
				// from an earlier request. GetBytes on a null string throws.
				byte[] passWord = new byte[0];
				byte[] cipherIV = new byte[32];
				byte[] cipherContent = new byte[wwwByte.Length - 32];
				//パスワードをバイト型配列に
				passWord = System.Text.Encoding.UTF8.GetBytes(sSSK);

				//content分け
				System.Array.Copy(wwwByte, 0, cipherIV, 0, 32);
				System.Array.Copy(wwwByte, 32, cipherContent, 0, wwwByte.Length - 32);

				//鍵と初期化ベクトルを設定
				crypt.Key = passWord;
				crypt.IV = cipherIV;

				ICryptoTransform decryptor = crypt.CreateDecryptor();
				byte[] bytesPlainText = decryptor.TransformFinalBlock(cipherContent, 0, cipherContent.Length);
				decryptor.Dispose();

				MsgPack.ObjectPacker objectPacker = new MsgPack.ObjectPacker();
				Type obData = objectPacker.Unpack<Type>(bytesPlainText);
				// The reply type must have a public field named result, and also one named message
				// for the maintenance and ban statuses. Their values are read by reflection and
				// parsed through their string form.
				int status = int.Parse(obData.GetType().GetField("result").GetValue(obData).ToString());

				//バージョンエラー
				if (status == StaticManager.WWW_STATUS_ERR_VERSION)
				{
					OpenVersionWindow();

					// Clearing titleThrow stops the catch block from adding the title-return popup
					// over the screen just shown.
					titleThrow = false;
					throw new System.Exception();
				}
				//メンテ時間
				else if (status == StaticManager.WWW_STATUS_MAINTENANCE || status == StaticManager.WWW_STATUS_TEMPORARY_BAN || status == StaticManager.WWW_STATUS_BAN)
				{
					StaticManager.errorScenesId = status;
					StaticManager.errorScenesMessage = obData.GetType().GetField("message").GetValue(obData).ToString();
					SingletonMonoBehaviour<LoadingManager>.Instance.FadeIn(() => {CLifeSceneManager.LoadScene("Error");});

					titleThrow = false;
					throw new System.Exception();
				}
				return obData;
			}
			catch (System.Exception e)
			{
				//タイトルの場合
				if (titleThrow)
				{
					Debug.Log(e.Message);
					Popup p = Popup.Show("エラーが発生しました。\nタイトル画面に戻ります。", PopupType.OK, 100000);
					p.OnClickOk += () =>
					{
						SingletonMonoBehaviour<LoadingManager>.Instance.FadeIn(() => {CLifeSceneManager.LoadScene("Title");});
					};
				}
				throw new System.Exception();
			}
		}

		public static void OpenVersionWindow()
		{
			Popup p = Popup.Show("新しいバージョンがあります。\n\nストアから最新バージョンを\nダウンロードして下さい。", PopupType.OK, 100000);
			p.OnClickOk += () => {
				if (StaticManager.platform == "android")
				{
					Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.app");
				}
				else
				{
					Application.OpenURL("https://itunes.apple.com/jp/app/example-app/id0000000000?l=ja&ls=1&mt=8");
				}
				// Each OK opens a new version popup, so one stays showing.
				OpenVersionWindow();
			};
		}

		public static string GenerateKey()
		{
			StringBuilder stringBuilder = new StringBuilder(32);
			byte[] randomBytes = new byte[4];

			// Each character takes four random bytes as a uint modulo 36. For example, a value of
			// 47 gives 47 % 36 = 11, the character b.
			for (int i = 0; i < 32; i++)
			{
				sRandom.GetBytes(randomBytes);
				int randomNumberIndex = (int)(BitConverter.ToUInt32(randomBytes, 0) % (uint)PASSWORD_CHARS.Length);
				char randomChar = PASSWORD_CHARS[randomNumberIndex];

				stringBuilder.Append(randomChar);
			}
			return stringBuilder.ToString();
		}

		private static void CreateSSK()
		{
			sSSK = GenerateKey();

			byte[] sskByte = Encoding.UTF8.GetBytes(sSSK);
			PemReader pr = new PemReader(new StringReader(PUB_KEY));
			Org.BouncyCastle.Crypto.AsymmetricKeyParameter publicKey = (Org.BouncyCastle.Crypto.AsymmetricKeyParameter)pr.ReadObject();
			Org.BouncyCastle.Crypto.Encodings.Pkcs1Encoding m_Pkcs1 = new Org.BouncyCastle.Crypto.Encodings.Pkcs1Encoding(new Org.BouncyCastle.Crypto.Engines.RsaEngine());
			m_Pkcs1.Init(true, publicKey);
			Byte[] encrpytSSK = m_Pkcs1.ProcessBlock(sskByte, 0, sskByte.Length);

			base64SSK = System.Convert.ToBase64String(encrpytSSK);
		}

		public static string SSSK
		{
			get
			{
				// Both getters call CreateSSK when their own field is null. Because CreateSSK sets
				// both, whichever getter runs first fixes the key for both.
				if (sSSK == null)
				{
					CreateSSK();
				}
				return sSSK;
			}
		}

		public static string Base64SSK
		{
			get
			{
				if (base64SSK == null)
				{
					CreateSSK();
				}
				return base64SSK;
			}
		}
	}
}
