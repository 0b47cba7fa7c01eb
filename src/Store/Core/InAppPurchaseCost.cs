/*
 * A cost paid through a platform store, holding one product id each for iOS, Google Play and
 * Amazon. After Encrypt runs, the public id fields hold text XORed with a random per-instance key.
 * The decrypted properties undo that on read and redo it on write through StoreDataEncrypter.
 */
using System.Collections.Generic;
using EvneDor;
using EvneDor.Store.Core;
namespace EvneDor.Store.Core
{
    public class InAppPurchaseCost : StoreCostPackage
    {
        public string iOS;
        public string GooglePlay;
        public string Amazon;
        public bool IsNonConsumable;
        /// <summary>
        /// Set only by Encrypt and not written by SerialiseMembers.
        /// </summary>
        private string pKey;
        protected override void SerialiseMembers(Dictionary<string , object> json)
        {
            base.SerialiseMembers(json);
            json["$classname"] = "EvneDor.Store.Core.InAppPurchaseCost";
            json["iOS"] = iOS;
            json["GooglePlay"] = GooglePlay;
            json["Amazon"] = Amazon;
            json["IsNonConsumable"] = IsNonConsumable;
        }
        public override void Deserialise(Dictionary<string , object> json)
        {
            iOS = SafeDeserialisation.GetValueOrDefault<string>(json, "iOS");
            GooglePlay = SafeDeserialisation.GetValueOrDefault<string>(json, "GooglePlay");
            Amazon = SafeDeserialisation.GetValueOrDefault<string>(json, "Amazon");
            IsNonConsumable = SafeDeserialisation.GetValueOrDefault<bool>(json, "IsNonConsumable");
            base.Deserialise(json);
        }
        public override void Encrypt()
        {
            // The key is chosen before the three assignments below because each setter encrypts
            // with pKey. Assigning a plain field through its property therefore turns that field
            // into ciphertext in place. A second call would encrypt the existing ciphertext again
            // under a new key.
            pKey = StoreDataEncrypter.RandomKey_String(16);
            decryptediOS = iOS;
            decryptedGooglePlay = GooglePlay;
            decryptedAmazon = Amazon;
        }
        public string decryptediOS
        {
            get
            {
                return StoreDataEncrypter.Decrypt(iOS, pKey);
            }
            set
            {
                iOS = StoreDataEncrypter.Encrypt(value, pKey);
            }
        }
        public string decryptedGooglePlay
        {
            get
            {
                return StoreDataEncrypter.Decrypt(GooglePlay, pKey);
            }
            set
            {
                GooglePlay = StoreDataEncrypter.Encrypt(value, pKey);
            }
        }
        public string decryptedAmazon
        {
            get
            {
                return StoreDataEncrypter.Decrypt(Amazon, pKey);
            }
            set
            {
                Amazon = StoreDataEncrypter.Encrypt(value, pKey);
            }
        }
    }
}
