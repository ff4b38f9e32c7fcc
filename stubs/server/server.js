// Stand-in for the game's Socket.IO server, which is not in this repository.
// The game (the big screen) connects to the namespace /game, phones to /.
// Each phone connection gets the next id from 1; its "join", "name" and "ship" go to the game
// with that id added, and each "playerInfo" from the game goes to the phone whose id it holds.
const http = require("http");
const { Server } = require("socket.io");

const port = process.env.PORT || 3000;
const httpServer = http.createServer();
const io = new Server(httpServer);
const game = io.of("/game");
const phones = new Map();
let nextId = 1;

io.on("connection", (phone) => {
  const id = nextId++;
  phones.set(id, phone);
  console.log("phone " + id + " connected");
  for (const event of ["join", "name", "ship"]) {
    phone.on(event, (data) => game.emit(event, { ...data, id }));
  }
  phone.on("disconnect", () => phones.delete(id));
});

game.on("connection", (screen) => {
  console.log("game connected");
  // The game sends the player's JSON as text; the phone decodes it.
  screen.on("playerInfo", (text) => phones.get(JSON.parse(text).id)?.emit("playerInfo", text));
});

httpServer.listen(port, "localhost", () => console.log("server on localhost:" + httpServer.address().port));
