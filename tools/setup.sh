# Shared by start.sh and test.sh: installs the Debian packages the build and the run need, then builds.
need=()
command -v mono >/dev/null || need+=(mono-devel)
command -v gcc >/dev/null || need+=(gcc)
# LibVLCSharp 3 under the LibVLC stand-in: Mono loads libvlc.so (from libvlc-dev, a link to libvlc5's libvlc.so.5);
# vlc-plugin-base holds the demuxers, decoders and the memory video output the thumbnails use.
for p in libvlc5 libvlc-dev vlc-plugin-base; do
  dpkg-query -W -f='${Status}' "$p" 2>/dev/null | grep -q "ok installed" || need+=("$p")
done
if [ ${#need[@]} -gt 0 ]; then
  export DEBIAN_FRONTEND=noninteractive
  apt-get update -qq >/dev/null && apt-get install -y -qq "${need[@]}" >/dev/null
fi
# Windows stand-in: Mono turns a "\\?\" long-path prefix into "/?/", so that folder leads to the root.
[ -e '/?' ] || ln -s / '/?'
dotnet build stubs/Player/Player.csproj -nologo -v q -clp:"ErrorsOnly;NoSummary" >&2
