#!/usr/bin/env python3
# Stand-in for the blog at http://www.sample-blog.example, which can't be reached from here.
# Serves its home page, its search results and /ForceError on 127.0.0.1 port 80.
from html import escape
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit

POSTS = ['Mocking with Moq', 'Moq and NUnit', 'Selenium WebDriver']
PAGE = '''<html><head><title>%s</title>
<script src="/Zip/ZipThis?Path=/Content/js/googleTracking.min.js"></script>
<script src="/Zip/ZipThis?Path=/Content/js/googleAnalytics.min.js"></script></head>
<body><noscript><table><tr><td>This site is best viewed with JavaScript enabled.</td></tr></table></noscript>
<form action="/Search"><input name="searchValue"></form>%s</body></html>'''


class Blog(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlsplit(self.path)
        status, title, body = 200, 'Sample Blog', ''
        if url.path == '/Search':
            query = parse_qs(url.query).get('searchValue', [''])[0]
            title += ' - Search Results - ' + query
            body = '<ul>%s</ul>' % ''.join('<li>%s</li>' % post for post in POSTS if query.lower() in post.lower())
        elif url.path == '/ForceError':
            status, title, body = 500, title + ' - Error', '<p>Something went wrong.</p>'
        elif url.path != '/':
            return self.send_error(404)
        page = (PAGE % (escape(title), body)).encode()
        self.send_response(status)
        self.send_header('Content-Type', 'text/html; charset=utf-8')
        self.send_header('Content-Length', str(len(page)))
        self.end_headers()
        self.wfile.write(page)


ThreadingHTTPServer(('127.0.0.1', 80), Blog).serve_forever()
