#!/usr/bin/env python3
# Stands in for the host application's task server, which hands svtcore its tasks over pipeipc.
# Usage: taskserver.py NAME TASK_JSON_FILE. It listens on the abstract Unix socket "pipeipc/NAME" (where the pipeipc
# stand-in connects), prints each message it receives and answers as the host does: "get_params", and the first
# "get_task", get the task from the file with task_id set; every later "get_task" gets {"result":0} (the service has
# exited); "notify" and "exit" get {"result":1,"info":""}. Messages end with a NUL byte.
import json
import socket
import sys
import threading

name, task_file = sys.argv[1], sys.argv[2]
lock = threading.Lock()
state = {"task_given": False}


def answer(request):
    cmd = request.get("cmd")
    if cmd in ("get_params", "get_task"):
        with lock:
            if cmd == "get_task" and state["task_given"]:
                return {"result": 0}
            if cmd == "get_task":
                state["task_given"] = True
        with open(task_file, encoding="utf-8") as f:
            task = json.load(f)
        task["task_id"] = request.get("task_id") or 1
        return task
    return {"result": 1, "info": ""}


def serve(conn):
    buffer = b""
    with conn:
        while True:
            data = conn.recv(65536)
            if not data:
                return
            buffer += data
            while b"\0" in buffer:
                message, buffer = buffer.split(b"\0", 1)
                print(message.decode("utf-8"), flush=True)
                conn.sendall(json.dumps(answer(json.loads(message))).encode("utf-8") + b"\0")


server = socket.socket(socket.AF_UNIX, socket.SOCK_STREAM)
server.bind("\0pipeipc/" + name)
server.listen()
print("listening as " + name, flush=True)
while True:
    conn, _ = server.accept()
    threading.Thread(target=serve, args=(conn,), daemon=True).start()
