/*
 * Answers a two-step exchange in which the state field __0 decides whether a challenge call
 * returns the user name or the password as bytes in the ___000000_.__0_ encoding. The user name
 * step moves the state to Password, so the two steps always come in that order, and Reset puts the
 * state back to User.
 */
using System;
using __0__0_.__0;
using __0__0_.__00_0_;
using __0__00_;

namespace __0__0_._00__0._00.__0__0 {
    [___0__(97)]
    partial class __0__00___0 : __0__00_0_0 {
        public override String _0 {
            get {
                return ____00._0("18265BD4AF1963B28E60A696311878EE9C4A985E6B8CE0A171FB0C18A42E5BDD6946");
            }
        }

        public override Boolean __0_ {
            get {
                return false;
            }
        }
        public __0__00___0(String userName, String password) {
            __0__00_00.__00(userName, ____00._0("18265BD4AF1963B28E60A696311878EE9C4A985E6B8CE0A171FB0C18A42E5BDD6946"));
            __0__00_00._0(password, ____00._0("18265BD4AF1963B28E60A696311878EE9C4A985E6B8CE0A171FB0C18A42E5BDD6946"));
            ___ = userName;
            __00 = password;
        }

        /// <summary>
        /// The challenge content is ignored. A call made after the password step stays in Password,
        /// returns the password again and sets ___ again.
        /// </summary>
        protected override Byte[] ChallengeInternal(Byte[] challenge) {
            Byte[] challengeResponse = null;

            switch (__0) {
                case LoginState.User:
                    challengeResponse = ___000000_.__0_.GetBytes(___);
                    __0 = LoginState.Password;
                    break;
                case LoginState.Password:
                    challengeResponse = ___000000_.__0_.GetBytes(__00);
                    base.___ = true;
                    break;
            }

            return challengeResponse;
        }

        /// <summary>
        /// The state is rewound before base.Reset, so the next exchange starts again with the user
        /// name.
        /// </summary>
        public override void Reset() {
            __0 = LoginState.User;
            base.Reset();
        }
    }
}
