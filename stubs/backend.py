"""Stand-in for the backend's three HTTP services that PrintApp's App.config names (SlipTextUrl,
SlipDetailUrl, PayOutPrint), serving the label texts and slips of backend.json beside it."""
import itertools
import json
import os
import random
import string
import time
from datetime import datetime, timedelta, timezone
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import unquote

PORT = 8085  # the port of the URLs in src/App.config
with open(os.path.join(os.path.dirname(os.path.abspath(__file__)), "backend.json"), encoding="utf-8") as f:
    DATA = json.load(f)
TICKETS = itertools.count(int(time.time()))


def slip_lines(lang_id, slip_id, time_zone):
    """The slip's lines with their UTC event time moved by time_zone hours."""
    lines = []
    for line in DATA["Slips"][slip_id]:
        when = datetime.fromisoformat(line["EventDate"]) + timedelta(hours=int(time_zone))
        lines.append(dict(line, SlipId=int(slip_id), EventDate=when.isoformat(),
                          EventDay=when.strftime("%a"), EventTime=when.strftime("%H:%M")))
    return lines


def payout(amount, token, terminal_id, username, currency_id, lang_id, currency_code,
           parent_branch_id, time_zone, customer_id):
    """A new ticket for each payout."""
    return {"TicketNumber": str(next(TICKETS)),
            "TicketPassword": "".join(random.choices(string.digits, k=6)),
            "BranchId": int(parent_branch_id), "AffiliateId": customer_id,
            "Amount": amount, "CurrencyCode": currency_code,
            "Date": (datetime.now(timezone.utc) + timedelta(hours=int(time_zone))).strftime("%d.%m.%Y %H:%M")}


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        service, *args = [unquote(part) for part in self.path.strip("/").split("/")]
        try:
            if service == "SlipText" and not args:
                body = DATA["SlipText"]
            elif service == "SlipDetail":
                body = slip_lines(*args)
            elif service == "PayOut":
                body = payout(*args)
            else:
                raise LookupError(self.path)
        except (LookupError, TypeError, ValueError) as error:
            return self.send_error(404, str(error))
        data = json.dumps(body).encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "application/json; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)


if __name__ == "__main__":
    ThreadingHTTPServer(("127.0.0.1", PORT), Handler).serve_forever()
