# Shared by start.sh and test.sh: installs the Debian packages the build and the run need, then builds.
need=()
command -v mono >/dev/null || need+=(mono-devel)
command -v gcc >/dev/null || need+=(gcc)
if [ ${#need[@]} -gt 0 ]; then
  apt-get update -qq >/dev/null && apt-get install -y -qq "${need[@]}" >/dev/null
fi
# Windows stand-in: Mono turns a "\\?\" long-path prefix into "/?/", so that folder leads to the root.
[ -e '/?' ] || ln -s / '/?'
dotnet build stubs/Player/Player.csproj -nologo -v q -clp:"ErrorsOnly;NoSummary" >&2
