#!/usr/bin/env python3
# Stand-in for the web servers the deck builder calls over HTTP:
#  - the card-data update site: the version list (/version.html) and the master files (/master/*.txt)
#    that Net.AppUpdater downloads (url.txt: VersionList, DataFiles);
#  - the card-image site (/img/<code>.png, the rule in imageurl.txt);
#  - a deck-recipe site whose pages Abilities2.DeckDownloader imports (/deck/sample.html, url.txt: ImportUrls);
#  - the home and link pages that url.txt names (/index.html; the ?page=... query is ignored).
# It serves the files under stubs/www/ as they are. The version list is computed at each request from
# the first line ("<label> <version>") of each file in www/master/, plus the program line from
# www/program.txt ("<program>.exe <version>", absent by default: then no new program version is announced).
# Listens on 127.0.0.1 only.
#
# Start: python3 stubs/server.py [PORT]      (or STUB_PORT=PORT; default 8089; STUB_ROOT=DIR serves another www)
import http.server
import os
import sys

ROOT = os.environ.get('STUB_ROOT') or os.path.join(os.path.dirname(os.path.abspath(__file__)), 'www')
MASTER = os.path.join(ROOT, 'master')


def first_line_version(path, encoding):
    """Returns the second space-separated word of the file's first line, or None."""
    with open(path, encoding=encoding) as f:
        words = f.readline().strip().split(' ')
    return words[1] if len(words) >= 2 and words[1] else None


def version_list():
    """The page Net.AppUpdater reads: 'name,version' lines inside <!-- File Version ... -->.

    The comment's body may not hold a '-', so names and versions with one are left out."""
    lines = []
    for name in sorted(os.listdir(MASTER)):
        path = os.path.join(MASTER, name)
        if os.path.isfile(path):
            version = first_line_version(path, 'cp932')
            if version and version.isdigit() and '-' not in name:
                lines.append('%s,%s' % (name, version))
    program = os.path.join(ROOT, 'program.txt')
    if os.path.isfile(program):
        with open(program, encoding='utf-8') as f:
            words = f.readline().strip().split(' ')
        if len(words) == 2 and '-' not in words[0] + words[1]:
            lines.append('%s,%s' % (words[0], words[1]))
    return ('<html><head><meta charset="Shift_JIS"><title>File Version</title></head><body>\r\n'
            '<!-- File Version\r\n%s\r\n-->\r\n'
            '<pre>\r\n%s\r\n</pre>\r\n</body></html>\r\n') % ('\r\n'.join(lines), '\r\n'.join(lines))


class Handler(http.server.SimpleHTTPRequestHandler):
    extensions_map = dict(http.server.SimpleHTTPRequestHandler.extensions_map)
    extensions_map.update({'.txt': 'text/plain; charset=Shift_JIS', '.html': 'text/html; charset=utf-8',
                           '.png': 'image/png'})

    def __init__(self, *args, **kwargs):
        super().__init__(*args, directory=ROOT, **kwargs)

    def send_version_list(self, with_body):
        body = version_list().encode('cp932')  # HttpDownloader decodes every answer as Shift-JIS
        self.send_response(200)
        self.send_header('Content-Type', 'text/html; charset=Shift_JIS')
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        if with_body:
            self.wfile.write(body)

    def do_GET(self):
        if self.path.split('?', 1)[0] == '/version.html':
            self.send_version_list(True)
        else:
            super().do_GET()

    def do_HEAD(self):
        if self.path.split('?', 1)[0] == '/version.html':
            self.send_version_list(False)
        else:
            super().do_HEAD()


def main():
    port = int(sys.argv[1] if len(sys.argv) > 1 else os.environ.get('STUB_PORT', '8089'))
    server = http.server.ThreadingHTTPServer(('127.0.0.1', port), Handler)
    print('serving %s on http://127.0.0.1:%d/' % (ROOT, port), flush=True)
    try:
        server.serve_forever()
    except KeyboardInterrupt:
        pass
    finally:
        server.server_close()


if __name__ == '__main__':
    main()
