#!/usr/bin/env python3
"""Generates the C# of 017's gRPC messages and services from the .proto files beside this script.

It runs protoc and the gRPC plugin of the Grpc.Tools package (restore it first, e.g. by building
the library) and writes src/ZalriVio/Communication/Grpc/v1/Generated/. The classes that the
shipped files already hold (messages, reflection classes, the server halves of the services) are
left out of the output: of a service whose class is already there, only its client is written.
Run from anywhere:  python3 017_CalnoRix/proto/generate.py
"""
import glob, os, platform, re, subprocess, sys, tempfile

HERE = os.path.dirname(os.path.abspath(__file__))
ROOT = os.path.dirname(os.path.dirname(HERE))
OUT = os.path.join(ROOT, "017_CalnoRix", "src", "ZalriVio", "Communication", "Grpc", "v1", "Generated")
TOOLS = os.path.expanduser("~/.nuget/packages/grpc.tools/2.50.0")
ARCH = {"aarch64": "linux_arm64", "arm64": "linux_arm64", "x86_64": "linux_x64", "AMD64": "linux_x64"}[platform.machine()]
TYPE = re.compile(r"^  public (?:static |sealed |abstract )*(?:partial )?(?:class|enum) (\w+)")


def shipped_types():
    """Names of the types that the shipped files declare in the gRPC namespaces."""
    names = set()
    for f in glob.glob(os.path.join(ROOT, "0*", "src", "**", "*.cs"), recursive=True):
        if f.startswith(OUT):
            continue
        text = open(f, encoding="utf-8-sig", errors="replace").read()
        if re.search(r"namespace ZalriVio\.Communication\.Grpc(\.v1)?\b", text):
            names.update(re.findall(r"(?:class|enum) (\w+)", text))
    return names


def blocks(lines):
    """Splits a generated file into (type name or None, lines) pieces at its top-level types."""
    pending, i = [], 0
    while i < len(lines):
        line = lines[i]
        if line.startswith("  ///") or line.startswith("  ["):
            pending.append(line)
        elif TYPE.match(line):
            j = lines.index("  }", i)
            yield TYPE.match(line).group(1), pending + lines[i:j + 1]
            pending, i = [], j
        else:
            yield None, pending + [line]
            pending = []
        i += 1
    yield None, pending


def client_only(name, lines):
    """Keeps only the nested client class of a generated service class."""
    start = next(i for i, l in enumerate(lines) if l.startswith("    public partial class %sClient " % name))
    while lines[start - 1].startswith("    ///"):
        start -= 1
    end = lines.index("    }", start)
    return ["  public static partial class %s" % name, "  {"] + lines[start:end + 1] + ["  }"]


def main():
    shipped = shipped_types()
    tmp = tempfile.mkdtemp()
    protos = [os.path.relpath(p, HERE) for p in glob.glob(os.path.join(HERE, "**", "*.proto"), recursive=True)]
    subprocess.check_call([os.path.join(TOOLS, "tools", ARCH, "protoc"), "-I" + HERE,
                           "-I" + os.path.join(ROOT, "023_PRINENORPackage", "proto"),
                           "-I" + os.path.join(TOOLS, "build", "native", "include"),
                           "--csharp_out=" + tmp, "--grpc_out=" + tmp,
                           "--plugin=protoc-gen-grpc=" + os.path.join(TOOLS, "tools", ARCH, "grpc_csharp_plugin")] + protos)
    os.makedirs(OUT, exist_ok=True)
    for f in sorted(os.listdir(tmp)):
        lines = open(os.path.join(tmp, f), encoding="utf-8").read().split("\n")
        out, kept = [], 0
        for name, piece in blocks(lines):
            if name is None:
                out += piece
            elif name not in shipped:
                out += piece
                kept += 1
            elif f.endswith("Grpc.cs") and name + "Base" in shipped:
                out += client_only(name, piece)
                kept += 1
        target = os.path.join(OUT, f)
        if kept:
            text = re.sub(r"  #region [^\n]*\n(\s*\n)*  #endregion\n", "", "\n".join(out))
            open(target, "w", encoding="utf-8").write(re.sub(r"\n{3,}", "\n\n", text))
        elif os.path.exists(target):
            os.remove(target)


if __name__ == "__main__":
    main()
