# Stand-in for the outside public-address service that IP.GetPublicIP asks, which can't be reached
# here: answers every GET with the caller's address, as plain text. Reached through http_proxy:
#   python3 stubs/public_ip.py 8090 &
#   http_proxy=http://127.0.0.1:8090 mono ConsoleApp6.exe ...
import http.server
import sys


class Handler(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        body = self.client_address[0].encode()
        self.send_response(200)
        self.send_header("Content-Type", "text/plain")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


http.server.HTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
