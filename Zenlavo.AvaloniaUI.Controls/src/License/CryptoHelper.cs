using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Sec;
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using System;
using System.Linq;
using System.Security.Cryptography;

namespace Zenlavo.AvaloniaUI.Controls.License
{
    public class CryptoHelper
    {
        private static readonly X9ECParameters curveParams = SecNamedCurves.GetByName("secp160r1");
        private static readonly ECDomainParameters domainParams = new ECDomainParameters(
            curveParams.Curve, curveParams.G, curveParams.N, curveParams.H
        );

        public static bool ValidateSignature(byte[] message, byte[] signature, byte[] publicKeyHex, bool reversePublicKey)
        {
            try
            {
                var pubKeyParams = ParsePublicKey(publicKeyHex, reversePublicKey);

                var signer = SignerUtilities.GetSigner("NONEwithECDSA");

                signer.Init(false, pubKeyParams);

                byte[] rawHash = SHA256.HashData(message);
                var inputData = new byte[20];
                Array.Copy(rawHash, 0, inputData, 0, 20);

                signer.BlockUpdate(inputData, 0, inputData.Length);

                var signatureAsSequence = ConvertRawSignatureToDer(signature);

                return signer.VerifySignature(signatureAsSequence);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static ECPublicKeyParameters ParsePublicKey(byte[] pubKey, bool reverse)
        {
            byte[]? fullPubKey;
            if (reverse)
            {
                fullPubKey = new byte[41];
                fullPubKey[0] = 0x04;
                var x_le = pubKey.Take(20).ToArray();
                var y_le = pubKey.Skip(20).ToArray();

                var x_be = x_le.Reverse().ToArray();
                y_le = y_le.Reverse().ToArray();

                Array.Copy(x_be, 0, fullPubKey, 1, 20);
                Array.Copy(y_le, 0, fullPubKey, 21, 20);

                var q1 = curveParams.Curve.DecodePoint(fullPubKey);
                return new ECPublicKeyParameters(curveParams.Curve.DecodePoint(fullPubKey), domainParams);
            }

            fullPubKey = new byte[41];
            fullPubKey[0] = 0x04; 
            Array.Copy(pubKey, 0, fullPubKey, 1, 40);

            return new ECPublicKeyParameters(curveParams.Curve.DecodePoint(fullPubKey), domainParams);
        }

        public static string IntToHexString(int value)
        {
           return ((uint)value).ToString("X8");
        }

        public static int HexStringToInt(string hexString)
        {
            try
            {
                return (int)Convert.ToUInt32(hexString, 16); 
                }
            catch
            {
                return 0; 
            }
        }

        public static byte[] ConvertRawSignatureToDer(byte[] rawSignature)
        {
            if (rawSignature.Length != 40)
            {
                throw new ArgumentException("Raw signature must be 40 bytes (20 r + 20 s)");
            }

            var r = new byte[20];
            var s = new byte[20];

            Array.Copy(rawSignature, 0, r, 0, 20);
            Array.Copy(rawSignature, 20, s, 0, 20);

            var seq = new DerSequence(new DerInteger(new BigInteger(1, r)), new DerInteger(new BigInteger(1, s)));

            return seq.GetDerEncoded();
        }
    }
}
