#!/usr/bin/env bash
# Two games as two devices on one LAN: two network namespaces joined by a veth pair, multicast routed
# over it, made for this run and deleted after it, so the LAN multicast never leaves them. Each game
# runs in wall-clock time (GAME_REALTIME=1) and reads its typed commands from a file: by default the
# sessions below (A hosts, B lists A, joins its own lobby, readies, leaves and sees A dropped).
# Needs root and iproute2. Build first (outside): dotnet build Game.sln
# Usage: bash example/lan-two-devices.sh [COMMANDS_A COMMANDS_B]   (full logs: $OUT/a.log, $OUT/b.log)
set -u
cd "$(dirname "$0")/.."
OUT=$(mktemp -d)
A=lanA$$
B=lanB$$
ip netns add $A || exit 1
ip netns add $B || { ip netns delete $A; exit 1; }
trap 'ip netns delete $A; ip netns delete $B' EXIT
ip link add lan0 netns $A type veth peer name lan0 netns $B
n=1
for ns in $A $B; do
    ip netns exec $ns ip link set lo up
    ip netns exec $ns ip addr add 10.77.0.$n/24 dev lan0
    ip netns exec $ns ip link set lan0 up
    ip netns exec $ns ip route add 224.0.0.0/4 dev lan0
    n=$((n + 1))
done

cat > $OUT/a.txt <<'EOF'
load lanLobby
wait 1
tap LANServerManager StartBroadcast
wait 1
show imgStatus
show txtStatus
show lblReady
wait 5
click btnReady
wait 1
input touch 0 200 300 began
wait 0.1
input touch 0 300 300 moved
wait 1
input touch 0 300 300 ended
wait 0.5
show lanRobo0(Clone)/Bip001
tap lanRobo0(Clone) startAttack
wait 0.5
show mikha_attack
tap lanRobo0(Clone) endAttack
wait 0.5
tap lanRobo0(Clone) startCharge
wait 2.5
show fill
show tier2
tap lanRobo0(Clone) endCharge
wait 0.2
tap ControlScript GetHit
show lensFilter
wait 1
show lensFilter
tap LANServerManager ExitLobby
wait 1
show pnlMain
wait 9
quit
EOF
cat > $OUT/b.txt <<'EOF'
load lanLobby
wait 3
show template(Clone)/info/nameBox/txtName
show template(Clone)/statusBox/txtPlayers
click template(Clone)/btnJoin
wait 0.5
show imgStatus
show txtStatus
click btnReady
show imgStatus
show txtStatus
click btnReady
show txtStatus
tap LANServerManager ExitLobby
show pnlMain
wait 10
tap LANServerManager RefreshList
show listContainer
wait 6
tap LANServerManager RefreshList
show listContainer
show txtNoServer
quit
EOF
CA=${1:-$OUT/a.txt}
CB=${2:-$OUT/b.txt}
DLL=example/bin/Debug/net10.0/Example.dll
ip netns exec $A env GAME_REALTIME=1 GAME_DATA=$(mktemp -d) dotnet $DLL < "$CA" > $OUT/a.log 2>&1 &
ip netns exec $B env GAME_REALTIME=1 GAME_DATA=$(mktemp -d) dotnet $DLL < "$CB" > $OUT/b.log 2>&1 &
wait
# The lobby player's and MoveRobo's debug lines repeat every frame: left out here, kept in the logs.
for d in a b; do
    echo "=== device ${d^^} ($OUT/$d.log)"
    grep -v -e '] local = ' -e '] masuk$' $OUT/$d.log
done
