#!/usr/bin/python3
# An SMTP server for the service's login runs (the mail server the KFX Notifier report goes to),
# on Debian's aiosmtpd: STARTTLS or SSL with the given certificate, and a login (AUTH PLAIN or
# LOGIN) that it checks against SMTPusername and SMTPpassword of the service's settings file.
# Mail is taken only after a good login; it prints each login and each message it receives.
#   /usr/bin/python3 stubs/smtp-login-server.py SETTINGS PORT starttls|ssl CERT KEY
import logging
import ssl
import sys
import time
import warnings

from aiosmtpd.controller import Controller
from aiosmtpd.handlers import Debugging
from aiosmtpd.smtp import AuthResult, LoginPassword

settings_file, port, mode, cert, key = sys.argv[1:6]
settings = dict(line.strip().split("=", 1) for line in open(settings_file)
                if "=" in line and not line.lstrip().startswith("#"))
user, password = settings["SMTPusername"], settings["SMTPpassword"]


def authenticator(server, session, envelope, mechanism, auth_data):
    given = (auth_data.login, auth_data.password) if isinstance(auth_data, LoginPassword) else (b"?", b"")
    ok = given == (user.encode(), password.encode())
    login = given[0].decode()
    print("AUTH %s as %s over %s: %s" % (mechanism, login, mode, "accepted" if ok else "refused"), flush=True)
    return AuthResult(success=ok, handled=False)  # a refusal is answered 535


# aiosmtpd counts only STARTTLS as TLS: on the SSL port it needs auth_require_tls off, and warns.
warnings.simplefilter("ignore")
logging.getLogger("mail.log").setLevel(logging.ERROR)
context = ssl.create_default_context(ssl.Purpose.CLIENT_AUTH)
context.load_cert_chain(cert, key)
tls = {"ssl_context": context} if mode == "ssl" else {"tls_context": context, "require_starttls": True}
sys.stdout.reconfigure(line_buffering=True)
controller = Controller(Debugging(sys.stdout), hostname="127.0.0.1", port=int(port),
                        server_hostname="localhost", authenticator=authenticator,
                        auth_required=True, auth_require_tls=(mode != "ssl"), **tls)
controller.start()
print("SMTP server on 127.0.0.1:%s (%s), login %s" % (port, mode, user), flush=True)
try:
    while True:
        time.sleep(3600)
except KeyboardInterrupt:
    controller.stop()
