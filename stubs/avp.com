#!/bin/sh
# Stand-in for the security product's command-line tool avp.com, so that the avp.com modules
# can run off Windows. It is not the real tool: it keeps its task profiles as files in the
# folder "profiles" beside it, one "name=value" setting a line, and answers from them:
#   HELP <option>                lists the profiles under "Available profiles:"; without the
#                                folder it lists none, as an older avp.com does
#   EXPORT [profile] <file>      writes the profile's settings (without one, every profile's)
#   STATISTICS [profile]         prints figures computed from the profile (without one, from all)
profiles="$(dirname "$0")/profiles"
command=$(printf '%s' "$1" | tr '[:lower:]' '[:upper:]')

# The files of the named profile, or of every profile, one a line.
profile_files() {
    if [ -n "$1" ]; then
        [ -f "$profiles/$1" ] || { echo "Unknown profile: $1" >&2; return 1; }
        printf '%s\n' "$profiles/$1"
    elif [ -d "$profiles" ]; then
        find "$profiles" -maxdepth 1 -type f | sort
    fi
}

# Runs the command given for each file of $files, with the file as its last argument.
each_file() {
    printf '%s\n' "$files" | while IFS= read -r file; do
        [ -z "$file" ] || "$@" "$file"
    done
}

print_section() { echo "[$(basename "$1")]"; grep '=' "$1"; }
print_change() { echo "Profile $(basename "$1"), changed $(date -r "$1" '+%Y-%m-%d %H:%M:%S')"; }

case "$command" in
HELP)
    echo "Usage: avp.com $2 [profile]"
    [ -d "$profiles" ] || exit 0
    echo "Available profiles:"
    files=$(profile_files)
    each_file basename | sed 's/^/  /'
    ;;
EXPORT)
    if [ $# -ge 3 ]; then profile=$2; target=$3; else profile=; target=$2; fi
    files=$(profile_files "$profile") || exit 1
    {
        echo "; settings exported $(date '+%Y-%m-%d %H:%M:%S')"
        each_file print_section
    } > "$target"
    ;;
STATISTICS)
    files=$(profile_files "$2") || exit 1
    each_file print_change
    settings=$(each_file cat | grep -c '=')
    enabled=$(each_file cat | grep -ciE '=(1|yes|true|on)[[:space:]]*$')
    echo "Settings: $settings"
    echo "Enabled: $enabled"
    echo "Disabled: $((settings - enabled))"
    ;;
*)
    echo "Unknown command: $1" >&2
    exit 1
    ;;
esac
