#!/usr/bin/python3
# SMTP stand-in for the mail server that PushEmail sends through: not a real mail service.
# It listens on 127.0.0.1, offers STARTTLS with a self-signed certificate for localhost, accepts
# any AUTH, and saves each message it is given as a .eml file in a folder instead of delivering it.
# Usage: smtp_stub.py PORT MAIL_FOLDER CERT_FILE KEY_FILE
import os
import ssl
import sys
import threading
import time

from aiosmtpd.controller import Controller
from aiosmtpd.smtp import AuthResult

port, folder, cert, key = int(sys.argv[1]), sys.argv[2], sys.argv[3], sys.argv[4]


class SaveToFolder:
    async def handle_DATA(self, server, session, envelope):
        name = os.path.join(folder, "%d.eml" % time.time_ns())
        with open(name + ".part", "wb") as letter:
            letter.write(("X-Envelope-From: %s\r\nX-Envelope-To: %s\r\n" % (envelope.mail_from, ", ".join(envelope.rcpt_tos))).encode())
            letter.write(envelope.original_content)
        os.rename(name + ".part", name)
        return "250 Message saved"


# Mono's SmtpClient speaks TLS 1.0, which a default context refuses.
context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
context.minimum_version = ssl.TLSVersion.TLSv1
context.set_ciphers("DEFAULT:@SECLEVEL=0")
context.load_cert_chain(cert, key)

os.makedirs(folder, exist_ok=True)
controller = Controller(SaveToFolder(), hostname="127.0.0.1", port=port, tls_context=context,
                        authenticator=lambda server, session, envelope, mechanism, data: AuthResult(success=True))
controller.start()
threading.Event().wait()
