// Stand-in for a player's phone, whose web client is not in this repository.
// Joins when it starts, prints each playerInfo it gets on one line, and sends what is typed:
// join | name TEXT | ship PLANET-TYPE RESOURCE-ID
const readline = require("readline");
const { io } = require("socket.io-client");

const socket = io(process.env.SERVER || "http://localhost:3000");
socket.emit("join");
socket.on("playerInfo", (text) => console.log(text));

readline.createInterface({ input: process.stdin }).on("line", (line) => {
  const [command, ...words] = line.trim().split(/\s+/);
  if (command === "join") socket.emit("join");
  else if (command === "name") socket.emit("name", { name: words.join(" ") });
  else if (command === "ship") socket.emit("ship", { planet: words[0], resource: Number(words[1]) });
  else console.log("type: join | name TEXT | ship PLANET-TYPE RESOURCE-ID");
});
