/*
 * Builds the NTLM authenticate message, which carries the client's domain, user, workstation and
 * challenge responses. SetNtlmResponses or one of the SetNtlmV2Responses overloads must run before
 * Write or WriteExtended, because both read lmResponse and ntResponse and those stay null until a
 * Set call assigns them. Write lays out a header of security buffers and flags whose payload
 * starts at byte 64. The payload holds the domain, user, workstation, LM response and NT response,
 * in that order. WriteExtended writes the same layout with the payload at byte 88, zeroes the LM
 * response first, and writes an extra fixed block after the flags.
 */
#pragma warning disable 0108, 1591
using System.IO;
using System.Security.Cryptography;

namespace Limilabs.Client.SSPIAuth
{
    internal class NtlmAuthenticateMessage : NtlmMessage
    {
        private readonly string domain;
        private readonly string user;
        private readonly string workstation;
        /// <summary>
        /// Assigned only by the Set methods; the two write methods read their Length, so writing
        /// before a Set call throws NullReferenceException.
        /// </summary>
        private byte[] lmResponse;
        private byte[] ntResponse;

        public string Domain
        {
            get
            {
                return this.domain;
            }
        }

        public string User
        {
            get
            {
                return this.user;
            }
        }

        public string Workstation
        {
            get
            {
                return this.workstation;
            }
        }

        public NtlmAuthenticateMessage(string domain, string user, string workstation)
            : base(3)
        {
            this.domain = domain;
            this.user = user;
            this.workstation = workstation;
            // The header flags are set once here, and nothing in this class changes them
            // afterwards.
            base.Flags = NtlmFlags.NegotiateUnicode | NtlmFlags.NegotiateOem | NtlmFlags.RequestTarget | NtlmFlags.NegotiateNtlm | NtlmFlags.NegotiateAlwaysSign;
        }

        protected override void Write(BinaryWriter writer)
        {
            byte[] domainBytes = NtlmMessage.EncodeUnicode(this.Domain);
            byte[] userBytes = NtlmMessage.EncodeUnicode(this.User);
            // Only the workstation is upper-cased, with the invariant culture; the domain and user
            // are encoded exactly as given.
            byte[] workstationBytes = NtlmMessage.EncodeUnicode(this.Workstation.ToUpperInvariant());
            // Each offset is the previous offset plus that field's byte length, and the order
            // matches the writes at the end of the method. For example, with domain 6 bytes, user
            // 8, workstation 10 and a 24-byte LM response, the domain sits at 64, the user at 70,
            // the workstation at 78, LM at 88 and NT at 112. The ushort casts truncate any length
            // above 65535.
            NtlmSecurityBuffer lmBuffer = new NtlmSecurityBuffer((ushort)this.lmResponse.Length, (uint)(64 + domainBytes.Length + userBytes.Length + workstationBytes.Length));
            NtlmSecurityBuffer ntBuffer = new NtlmSecurityBuffer((ushort)this.ntResponse.Length, (uint)(lmBuffer.Offset + (uint)this.lmResponse.Length));
            NtlmSecurityBuffer domainBuffer = new NtlmSecurityBuffer((ushort)domainBytes.Length, 64);
            NtlmSecurityBuffer userBuffer = new NtlmSecurityBuffer((ushort)userBytes.Length, (uint)(domainBuffer.Offset + (uint)domainBytes.Length));
            NtlmSecurityBuffer workstationBuffer = new NtlmSecurityBuffer((ushort)workstationBytes.Length, (uint)(userBuffer.Offset + (uint)userBytes.Length));
            // This uses the three-argument constructor, so the empty session key keeps a non-zero
            // offset: the end of the payload, which is 78+10+24+24=136 in the example above. The
            // two-argument constructor would force it to 0.
            NtlmSecurityBuffer sessionKeyBuffer = new NtlmSecurityBuffer(0, 0, workstationBuffer.Offset + workstationBuffer.Length + lmBuffer.Length + ntBuffer.Length);
            // The base header, the six buffer descriptors and the flags must precede the payload
            // in exactly this order, or the offsets computed above stop pointing at their data.
            base.Write(writer);
            lmBuffer.Write(writer);
            ntBuffer.Write(writer);
            domainBuffer.Write(writer);
            userBuffer.Write(writer);
            workstationBuffer.Write(writer);
            sessionKeyBuffer.Write(writer);
            writer.Write((uint)base.Flags);
            writer.Write(domainBytes);
            writer.Write(userBytes);
            writer.Write(workstationBytes);
            writer.Write(this.lmResponse);
            writer.Write(this.ntResponse);
        }

        internal void WriteExtended(BinaryWriter writer)
        {
            // This overwrites the stored LM response in place, so any later Write also sends zeros
            // in its place.
            for (int index = 0; index < this.lmResponse.Length; index++)
            {
                this.lmResponse[index] = 0;
            }

            byte[] domainBytes = NtlmMessage.EncodeUnicode(this.Domain);
            byte[] userBytes = NtlmMessage.EncodeUnicode(this.User);
            byte[] workstationBytes = NtlmMessage.EncodeUnicode(this.Workstation.ToUpperInvariant());
            // The layout is the same as in Write, but every payload offset is shifted to start at
            // 88 instead of 64.
            NtlmSecurityBuffer lmBuffer = new NtlmSecurityBuffer((ushort)this.lmResponse.Length, (uint)(88 + domainBytes.Length + userBytes.Length + workstationBytes.Length));
            NtlmSecurityBuffer ntBuffer = new NtlmSecurityBuffer((ushort)this.ntResponse.Length, (uint)(lmBuffer.Offset + (uint)this.lmResponse.Length));
            NtlmSecurityBuffer domainBuffer = new NtlmSecurityBuffer((ushort)domainBytes.Length, 88);
            NtlmSecurityBuffer userBuffer = new NtlmSecurityBuffer((ushort)userBytes.Length, (uint)(domainBuffer.Offset + (uint)domainBytes.Length));
            NtlmSecurityBuffer workstationBuffer = new NtlmSecurityBuffer((ushort)workstationBytes.Length, (uint)(userBuffer.Offset + (uint)userBytes.Length));
            NtlmSecurityBuffer sessionKeyBuffer = new NtlmSecurityBuffer(0, 0, workstationBuffer.Offset + workstationBuffer.Length + lmBuffer.Length + ntBuffer.Length);
            base.Write(writer);
            lmBuffer.Write(writer);
            ntBuffer.Write(writer);
            domainBuffer.Write(writer);
            userBuffer.Write(writer);
            workstationBuffer.Write(writer);
            sessionKeyBuffer.Write(writer);
            writer.Write((uint)base.Flags);
            // The payload offsets above assume that the header, up to and including this block,
            // ends at byte 88.
            writer.Write(ByteStringDecoder.Decode(____00._0("")));
            writer.Write(domainBytes);
            writer.Write(userBytes);
            writer.Write(workstationBytes);
            writer.Write(this.lmResponse);
            writer.Write(this.ntResponse);
        }

        /// <summary>
        /// Both v1 responses are derived from the password and the server's 8-byte challenge.
        /// </summary>
        public void SetNtlmResponses(string password, byte[] challenge)
        {
            NtlmV1Response response = new NtlmV1Response(password, challenge);
            this.lmResponse = response.GetLmResponse();
            this.ntResponse = response.GetNtResponse();
        }

        /// <summary>
        /// Generates a fresh 8-byte client challenge with the cryptographic random generator, then
        /// delegates to the overload below.
        /// </summary>
        public void SetNtlmV2Responses(string password, byte[] challenge, byte[] targetInfo)
        {
            byte[] clientChallenge = new byte[8];
            RandomNumberGenerator.Create().GetBytes(clientChallenge);
            this.SetNtlmV2Responses(password, challenge, targetInfo, clientChallenge);
        }

        /// <summary>
        /// Lets the caller supply the client challenge. The NT response still includes the current
        /// local time, so two calls usually differ.
        /// </summary>
        internal void SetNtlmV2Responses(string password, byte[] challenge, byte[] targetInfo, byte[] clientChallenge)
        {
            this.lmResponse = NtlmV2Response.ComputeLmV2(this.Domain, this.User, password, challenge, clientChallenge);
            this.ntResponse = NtlmV2Response.ComputeNtV2(this.Domain, this.User, password, targetInfo, challenge, clientChallenge, System.DateTime.Now);
        }
    }
}
