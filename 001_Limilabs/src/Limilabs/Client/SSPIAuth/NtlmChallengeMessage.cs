/*
 * Reads the server's NTLM challenge message, or creates a new one with a random 8-byte challenge.
 * FromBytes first builds a default instance, then Read overwrites its flags and challenge from the
 * data. Read skips the target-name descriptor and reads the flags, the challenge and 8 skipped
 * bytes. When the target-info flag is set, it seeks to that block, keeps the raw bytes in
 * TargetInfo and parses the same bytes into TargetInfoPairs.
 */
#pragma warning disable 0108, 1591
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

namespace Limilabs.Client.SSPIAuth
{
    internal class NtlmChallengeMessage : NtlmMessage
    {
        private byte[] challenge;
        private byte[] targetInfo;
        /// <summary>
        /// This list stays empty unless the parsed flags include NegotiateTargetInfo.
        /// </summary>
        private List<NtlmAvPair> targetInfoPairs;

        public byte[] Challenge

        {
            get
            {
                return this.challenge;
            }
            set
            {
                this.challenge = value;
            }
        }

        public byte[] TargetInfo

        {
            get
            {
                return this.targetInfo;
            }
            set
            {
                this.targetInfo = value;
            }
        }

        public List<NtlmAvPair> TargetInfoPairs

        {
            get
            {
                return this.targetInfoPairs;
            }
            private set
            {
                this.targetInfoPairs = value;
            }
        }

        public NtlmChallengeMessage()
            : base(2)
        {
            this.Challenge = new byte[8];
            this.TargetInfoPairs = new List<NtlmAvPair>();
            RandomNumberGenerator.Create().GetBytes(this.Challenge);
            base.Flags = NtlmFlags.NegotiateUnicode | NtlmFlags.RequestTarget | NtlmFlags.NegotiateNtlm;
        }

        public static NtlmChallengeMessage FromBytes(byte[] data)
        {
            NtlmChallengeMessage message = new NtlmChallengeMessage();
            message.Read(new BinaryReader(new MemoryStream(data)));
            return message;
        }

        protected override void Read(BinaryReader reader)
        {
            base.Read(reader);
            // The target-name descriptor is read only to move past it; its contents are never
            // used.
            NtlmSecurityBuffer.Read(reader);
            base.Flags = (NtlmFlags)reader.ReadUInt32();
            this.Challenge = reader.ReadBytes(8);
            // Eight bytes after the challenge are skipped without being kept.
            reader.ReadBytes(8);
            if (this.HasFlag(NtlmFlags.NegotiateTargetInfo))
            {
                NtlmSecurityBuffer targetInfoBuffer = NtlmSecurityBuffer.Read(reader);
                // Seeks from the start of the stream, so the buffer offset counts from the
                // message's first byte. It seeks a second time so the same bytes can be copied raw
                // and then parsed into pairs.
                reader.BaseStream.Seek((long)targetInfoBuffer.Offset, SeekOrigin.Begin);
                this.TargetInfo = reader.ReadBytes((int)targetInfoBuffer.Length);
                reader.BaseStream.Seek((long)targetInfoBuffer.Offset, SeekOrigin.Begin);
                this.TargetInfoPairs = this.ReadPairs(reader);
            }

            this.ReadPairs(new BinaryReader(new MemoryStream(ByteStringDecoder.Decode(____00._0("")))));
        }

        /// <summary>
        /// Reads pairs until one has Id 0. The terminating pair is not added to the list. If the
        /// data ends before a terminator, BinaryReader throws EndOfStreamException.
        /// </summary>
        private List<NtlmAvPair> ReadPairs(BinaryReader reader)
        {
            List<NtlmAvPair> pairs = new List<NtlmAvPair>();
            while (true)
            {
                // Whether pair text is decoded as Unicode or OEM depends on the flags, which Read
                // assigns before any pair is parsed.
                NtlmAvPair pair = NtlmAvPair.Read(reader, this.IsUnicode());
                if (pair.Id == 0)
                {
                    break;
                }

                pairs.Add(pair);
            }

            return pairs;
        }

        private bool HasFlag(NtlmFlags flag)
        {
            // True if any bit of the given flag value is set in the message flags.
            return (base.Flags & flag) != 0;
        }

        private bool IsUnicode()
        {
            return this.HasFlag(NtlmFlags.NegotiateUnicode);
        }
    }
}
