# Runs the bot on stubs/telegram.py and checks its jobs.
cd "$(dirname "$0")/.." && r=$PWD && dotnet build -v q -o bin/test || exit 1
cd "$(mktemp -d)" && t=$PWD && mkdir srv && mkfifo in stub
url=http://127.0.0.1:$((20000 + RANDOM % 10000))
head -c 1111 /dev/urandom >srv/0.jpg
BOT_TOKEN=1:a BOT_API_URL=$url MEME_URL=$url/0.jpg timeout 20 dotnet "$r/bin/test/Program.dll" >bot.out <in & bot=$!
exec 3>in
(cd srv && exec python3 "$r/stubs/telegram.py" ${url##*:}) >stub.out 2>/dev/null <stub & stub=$!
trap 'kill $bot $stub 2>/dev/null; rm -rf "$t"' EXIT
seen() { for i in {1..100}; do [ $(grep -c "$2" $1) -ge $3 ] && return; sleep 0.1; done; }
seen bot.out Hello 1; sleep 1; exec 4>stub
echo hi >&4; seen stub.out sendMessage 1
head -c 2222 /dev/urandom >srv/0.jpg
printf '\nagain\n' >&4; seen stub.out sendMessage 2
echo >&3; wait $bot; rc=$?
pass=0 fail=0
check() { if [ "$2" = "$3" ]; then pass=$((pass + 1)); else fail=$((fail + 1)); echo "FAILED: $1"; fi; }
check 'start and stop' "$(head -1 bot.out) $rc" 'Hello World! 0'
check 'a text is answered' "$(head -2 stub.out; grep hi bot.out)" "$(printf 'sendPhoto 1 1111\nsendMessage 1 Пошел ты нахер, козел\nhi tester')"
check 'the picture is fetched anew' "$(sed -n 3p stub.out)" 'sendPhoto 1 2222'
check 'no text, no answer' "$(grep -c Photo stub.out; cat bot.out)" "$(printf '2\nHello World!\nhi tester\nagain tester')"
echo "$pass passed, $fail failed"
[ $fail = 0 ]
