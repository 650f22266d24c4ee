#!/usr/bin/env python3
"""Rewrites the 'does not compile yet' part of build/LeftOut.props from the build's errors.

It keeps the 'Repeats' group as it stands, empties the generated group, then builds the
library, leaves out every file that has an error (under the first error's reason) and
builds again, until the build is green. Run it after a change that brings files back:
    python3 build/leftout.py
"""
import os, re, subprocess, sys
from collections import defaultdict

ROOT = os.path.dirname(os.path.dirname(os.path.abspath(__file__)))
PROPS = os.path.join(ROOT, "build", "LeftOut.props")
PROJ = os.path.join(ROOT, "build", "CalnoRix", "CalnoRix.csproj")
ERR = re.compile(r"^(.+?\.cs)\((\d+),(\d+)\): error (CS\d+): (.*?)(?: \[[^\]]*\])?$")
GEN_START, GEN_END = "<ItemGroup Label=\"Not compiling yet\">", "</ItemGroup>"


def reason(code, msg):
    m = re.match(r"The type or namespace name '([^']+)' could not be found", msg)
    if m:
        return "missing " + m.group(1)
    m = re.match(r"The type or namespace name '([^']+)' does not exist in the namespace '([^']+)'", msg)
    if m:
        return "missing " + m.group(2) + "." + m.group(1)
    m = re.match(r"The name '([^']+)' does not exist in the current context", msg)
    if m:
        return "missing " + m.group(1)
    m = re.match(r"'([^']+)' does not contain a definition for '([^']+)'", msg)
    if m:
        return "missing member " + m.group(1) + "." + m.group(2)
    return code + ": " + msg.replace("--", "-")


def write(generated):
    text = open(PROPS, encoding="utf-8").read()
    start = text.index(GEN_START) + len(GEN_START)
    end = text.index(GEN_END, start)
    groups = defaultdict(list)
    for f, r in generated.items():
        groups[r].append(f)
    body = []
    for r in sorted(groups):
        body.append("    <!-- %s -->" % r.replace("<", "&lt;").replace(">", "&gt;"))
        body += ['    <Compile Remove="$(RootDir)%s" />' % f for f in sorted(groups[r])]
    open(PROPS, "w", encoding="utf-8").write(text[:start] + "\n" + "\n".join(body) + ("\n  " if body else "  ") + text[end:])


def build():
    p = subprocess.run(["dotnet", "build", PROJ, "-v:q", "-clp:ErrorsOnly;NoSummary", "-nologo"],
                       stdout=subprocess.PIPE, stderr=subprocess.STDOUT, text=True)
    errors = {}
    for line in p.stdout.splitlines():
        m = ERR.match(line.strip())
        if m:
            f = os.path.relpath(os.path.normpath(m.group(1)), ROOT)
            errors.setdefault(f, reason(m.group(4), m.group(5)))
    if p.returncode and not errors:
        sys.exit(p.stdout)
    return errors


def main():
    generated = {}
    write(generated)
    while True:
        errors = build()
        print("%d files with errors" % len(errors), flush=True)
        if not errors:
            break
        generated.update(errors)
        write(generated)
    print("%d files left out as not compiling yet" % len(generated))


if __name__ == "__main__":
    main()
