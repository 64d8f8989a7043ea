# Stand-in for the Telegram Bot API server and the meme's web host, on 127.0.0.1:<port>.
# Each input line is a message of user "tester" in chat 1; an empty one has no text.
import email, json, sys, threading, time
from http.server import SimpleHTTPRequestHandler, ThreadingHTTPServer

updates = []


class Handler(SimpleHTTPRequestHandler):
    def log_message(self, *args):
        pass

    def do_POST(self):
        body = self.rfile.read(int(self.headers['Content-Length']))
        method = self.path.split('/')[-1]
        if method == 'getUpdates':
            result = [u for u in updates if u['update_id'] >= json.loads(body).get('offset', 0)]
            time.sleep(0 if result else 0.3)
        else:
            if method == 'sendPhoto':
                form = email.message_from_bytes(b'Content-Type: ' + self.headers['Content-Type'].encode() + b'\n\n' + body)
                fields = {p.get_param('name', header='content-disposition'): p.get_payload(decode=True).decode('latin-1') for p in form.get_payload()}
                shown = len(fields[fields['photo'][9:]])
            else:
                fields = json.loads(body)
                shown = fields['text']
            print(method, fields['chat_id'], shown, flush=True)
            result = {'message_id': 1, 'date': 0, 'chat': {'id': int(fields['chat_id']), 'type': 'private'}}
        self.send_response(200)
        self.end_headers()
        self.wfile.write(json.dumps({'ok': True, 'result': result}).encode())


server = ThreadingHTTPServer(('127.0.0.1', int(sys.argv[1])), Handler)
threading.Thread(target=server.serve_forever, daemon=True).start()
for n, line in enumerate(sys.stdin, 1):
    message = {'message_id': n, 'date': 0, 'chat': {'id': 1, 'type': 'private', 'username': 'tester'}}
    text = line.rstrip('\n')
    if text:
        message['text'] = text
    updates.append({'update_id': n, 'message': message})
