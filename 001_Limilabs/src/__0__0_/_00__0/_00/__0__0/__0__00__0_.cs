/*
 * Answers in a single step: the constructor keeps the identity, user name and password, and the
 * first challenge call turns all three into one response through __0_0_0_0_0 with the
 * ___000000_.__0_ encoding, then sets the base flag ___.
 */
using System;
using __0__0_.__0;
using __0__0_.__00_0_;
using __0__00_;

namespace __0__0_._00__0._00.__0__0 {
    [___0__(54)]
    partial class __0__00__0_ : __0__00_0_0 {
		public __0__00__0_(String identity, String userName, String password) {
            __0__00_00.__00(userName, ____00._0("A20F6651DE0BE09848A734FB922CEF1E18512B415257C3A54846AC9EC82DB37FFE"));
            __0__00_00._0(password, ____00._0("A20F6651DE0BE09848A734FB922CEF1E18512B415257C3A54846AC9EC82DB37FFE"));
            
            __0 = identity;
            ___ = userName;
            __00 = password;
        }

        public override String _0 {
            get {
                return ____00._0("F30626390ABF5A5546B638591E17DCCF9D8E955F4E4E8F66BEDCF9ABA13E1AC6F245");
            }
        }

        public override Boolean __0_ {
            get {
                return true;
            }
        }

        /// <summary>
        /// The server challenge is ignored, so the response depends only on the three stored values
        /// and is rebuilt the same way on every call.
        /// </summary>
        protected override Byte[] ChallengeInternal(Byte[] challenge) {
            Byte[] responseBytes = new __0_0_0_0_0(___000000_.__0_).__(__0, ___, __00);
            base.___ = true;
            return responseBytes;
        }
	}
}
