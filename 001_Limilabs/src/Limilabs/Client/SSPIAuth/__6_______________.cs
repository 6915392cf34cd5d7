/*
 * Supplies the NTLM building blocks: an 8-byte version structure, the 8-byte security buffer
 * descriptor (length, allocated length and payload offset), the attribute-value pairs of target
 * info, and the negotiate message. Each type's Read consumes fields in the same order its Write
 * emits them, little-endian as BinaryReader and BinaryWriter use. The negotiate message sets its
 * flags from whether a domain and workstation are present. It writes both names upper-cased in OEM
 * encoding after the header, and its Read seeks to the buffer offsets to recover them.
 */
#pragma warning disable 0108, 1591
using System;
using System.IO;

namespace Limilabs.Client.SSPIAuth
{
    /// <summary>
    /// On the wire this is a major byte, a minor byte, a 2-byte build and a 4-byte revision, 8
    /// bytes in all.
    /// </summary>
    internal class NtlmVersion
    {
        private byte majorVersion;
        private byte minorVersion;
        private ushort buildNumber;
        private uint revision;

        public byte MajorVersion

        {
            get
            {
                return this.majorVersion;
            }
            private set
            {
                this.majorVersion = value;
            }
        }

        public byte MinorVersion

        {
            get
            {
                return this.minorVersion;
            }
            private set
            {
                this.minorVersion = value;
            }
        }

        public ushort BuildNumber

        {
            get
            {
                return this.buildNumber;
            }
            private set
            {
                this.buildNumber = value;
            }
        }

        public uint Revision

        {
            get
            {
                return this.revision;
            }
            private set
            {
                this.revision = value;
            }
        }

        public NtlmVersion()
        {
            // Takes the running OS version. The casts truncate, so an undefined build of -1
            // becomes 65535 and a major version above 255 wraps.
            this.MajorVersion = (byte)Environment.OSVersion.Version.Major;
            this.MinorVersion = (byte)Environment.OSVersion.Version.Minor;
            this.BuildNumber = (ushort)Environment.OSVersion.Version.Build;
            // Written little-endian, this value gives the revision bytes 00 00 00 0F.
            this.Revision = 0x0F000000u;
        }

        public NtlmVersion(byte majorVersion, byte minorVersion, ushort buildNumber)
        {
            this.MajorVersion = majorVersion;
            this.MinorVersion = minorVersion;
            this.BuildNumber = buildNumber;
            this.Revision = 0x0F000000u;
        }

        public static NtlmVersion Read(BinaryReader reader)
        {
            return new NtlmVersion
            {
                MajorVersion = reader.ReadByte(),
                MinorVersion = reader.ReadByte(),
                BuildNumber = reader.ReadUInt16(),
                Revision = reader.ReadUInt32()
            };
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write(this.MajorVersion);
            writer.Write(this.MinorVersion);
            writer.Write(this.BuildNumber);
            writer.Write(this.Revision);
        }
    }

    internal class NtlmSecurityBuffer
    {
        private ushort length;
        private ushort allocatedLength;
        private uint offset;

        public ushort Length

        {
            get
            {
                return this.length;
            }
            set
            {
                this.length = value;
            }
        }

        public ushort AllocatedLength

        {
            get
            {
                return this.allocatedLength;
            }
            set
            {
                this.allocatedLength = value;
            }
        }

        public uint Offset

        {
            get
            {
                return this.offset;
            }
            set
            {
                this.offset = value;
            }
        }

        private NtlmSecurityBuffer()
        {
        }

        /// <summary>
        /// A zero length forces the offset to 0, and the allocated length always equals the length.
        /// </summary>
        public NtlmSecurityBuffer(ushort length, uint offset)
        {
            if (length == 0)
            {
                offset = 0;
            }

            this.Length = length;
            this.AllocatedLength = length;
            this.Offset = offset;
        }

        /// <summary>
        /// This constructor does not zero the offset, so an empty buffer can keep a non-zero
        /// offset.
        /// </summary>
        public NtlmSecurityBuffer(ushort length, ushort allocatedLength, uint offset)
        {
            this.Length = length;
            this.AllocatedLength = allocatedLength;
            this.Offset = offset;
        }

        public static NtlmSecurityBuffer Read(BinaryReader reader)
        {
            return new NtlmSecurityBuffer
            {
                Length = reader.ReadUInt16(),
                AllocatedLength = reader.ReadUInt16(),
                Offset = reader.ReadUInt32()
            };
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write(this.Length);
            writer.Write(this.AllocatedLength);
            writer.Write(this.Offset);
        }
    }

    internal class NtlmAvPair
    {
        private NtlmAvId id;
        private byte[] value;
        private string text;

        public NtlmAvId Id

        {
            get
            {
                return this.id;
            }
            private set
            {
                this.id = value;
            }
        }

        public byte[] Value

        {
            get
            {
                return this.value;
            }
            private set
            {
                this.value = value;
            }
        }

        public string Text

        {
            get
            {
                return this.text;
            }
            private set
            {
                this.text = value;
            }
        }

        private NtlmAvPair()
        {
        }

        public NtlmAvPair(NtlmAvId id, byte[] value)
        {
            this.Id = id;
            this.Value = value;
        }

        public static NtlmAvPair Read(BinaryReader reader, bool unicode)
        {
            NtlmAvPair pair = new NtlmAvPair();
            // Both the id and the length are read as signed 16-bit values. A length above 32767
            // reads as negative, and allocating the array then throws OverflowException.
            pair.Id = (NtlmAvId)reader.ReadInt16();
            int count = reader.ReadInt16();
            pair.Value = new byte[count];
            // At the end of the stream Read can return fewer than count bytes; the rest of Value
            // stays zero.
            reader.Read(pair.Value, 0, count);
            // The caller's Unicode flag chooses the text encoding, and a zero-length value decodes
            // to an empty string.
            if (unicode)
            {
                pair.Text = NtlmEncodings.Unicode.GetString(pair.Value);
            }
            else
            {
                pair.Text = NtlmEncodings.Oem.GetString(pair.Value);
            }

            return pair;
        }

        /// <summary>
        /// Writes only the id, the length and Value; Text is not written.
        /// </summary>
        public void Write(BinaryWriter writer)
        {
            writer.Write((short)this.Id);
            writer.Write((short)this.Value.Length);
            writer.Write(this.Value);
        }
    }

    internal class NtlmNegotiateMessage : NtlmMessage
    {
        private string domain;
        private string workstation;
        private NtlmVersion version;

        public string Domain

        {
            get
            {
                return this.domain;
            }
            private set
            {
                this.domain = value;
            }
        }

        public string Workstation

        {
            get
            {
                return this.workstation;
            }
            private set
            {
                this.workstation = value;
            }
        }

        public NtlmVersion Version

        {
            get
            {
                return this.version;
            }
            set
            {
                this.version = value;
            }
        }

        public NtlmNegotiateMessage(string domain, string workstation)
            : base(1)
        {
            this.Domain = domain;
            this.Workstation = workstation;
            // The domain and workstation flags are added only for non-null, non-empty values.
            this.Flags = NtlmFlags.NegotiateUnicode | NtlmFlags.NegotiateOem | NtlmFlags.RequestTarget;
            if (!string.IsNullOrEmpty(this.Domain))
            {
                this.Flags |= NtlmFlags.NegotiateDomainSupplied;
            }

            if (!string.IsNullOrEmpty(this.Workstation))
            {
                this.Flags |= NtlmFlags.NegotiateWorkstationSupplied;
            }
        }

        /// <summary>
        /// Used only by FromBytes, which leaves every field for Read to fill.
        /// </summary>
        private NtlmNegotiateMessage()
            : base(1)
        {
        }

        public static NtlmNegotiateMessage FromBytes(byte[] data)
        {
            NtlmNegotiateMessage message = new NtlmNegotiateMessage();
            message.Read(new BinaryReader(new MemoryStream(data)));
            return message;
        }

        /// <summary>
        /// The version is read unconditionally right after the two descriptors, and both names are
        /// decoded as OEM whatever the Unicode flag says.
        /// </summary>
        protected override void Read(BinaryReader reader)
        {
            base.Read(reader);
            this.Flags = (NtlmFlags)reader.ReadUInt32();
            NtlmSecurityBuffer domainBuffer = NtlmSecurityBuffer.Read(reader);
            NtlmSecurityBuffer workstationBuffer = NtlmSecurityBuffer.Read(reader);
            this.Version = NtlmVersion.Read(reader);
            reader.BaseStream.Seek((long)domainBuffer.Offset, SeekOrigin.Begin);
            var domainBytes = reader.ReadBytes((int)domainBuffer.Length);
            reader.BaseStream.Seek((long)workstationBuffer.Offset, SeekOrigin.Begin);
            var workstationBytes = reader.ReadBytes((int)workstationBuffer.Length);
            this.Domain = NtlmMessage.DecodeOem(domainBytes);
            this.Workstation = NtlmMessage.DecodeOem(workstationBytes);
        }

        protected override void Write(BinaryWriter writer)
        {
            // The payload starts at byte 32, or at 40 when the 8-byte version is written. The
            // workstation comes first and the domain follows it. For example, with workstation
            // "WS01", domain "DOM" and no version, the offsets are 32 and 36. Lengths are
            // character counts, so they match the bytes only when EncodeOem gives one byte per
            // character. Both strings must be non-null.
            uint offset = 32;
            if (this.Version != null)
            {
                offset += 8;
            }

            NtlmSecurityBuffer domainBuffer = new NtlmSecurityBuffer((ushort)this.Domain.Length, (uint)(offset + this.Workstation.Length));
            NtlmSecurityBuffer workstationBuffer = new NtlmSecurityBuffer((ushort)this.Workstation.Length, offset);
            base.Write(writer);
            writer.Write((uint)this.Flags);
            domainBuffer.Write(writer);
            workstationBuffer.Write(writer);
            if (this.Version != null)
            {
                this.Version.Write(writer);
            }

            // The workstation is written before the domain so the bytes land at the offsets
            // computed above.
            writer.Write(NtlmMessage.EncodeOem(this.Workstation.ToUpperInvariant()));
            writer.Write(NtlmMessage.EncodeOem(this.Domain.ToUpperInvariant()));
        }
    }
}
