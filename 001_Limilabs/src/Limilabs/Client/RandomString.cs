using System;
using System.Security.Cryptography;

namespace Limilabs.Client
{
    internal class RandomString
    {
        public static string Generate(int length)
        {
            Guard.IsTrue(length > 0, "length should be greater than 0");

            var data = new byte[length];
            
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                // Use the runtime's implementation of GetBytes to generate a random string
                // of bytes.
                rng.GetBytes(data);
            }

            return Convert.ToBase64String(data);
        }
    }
}
