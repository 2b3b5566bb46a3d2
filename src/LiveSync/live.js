// The live sync page of SimpleReminder Plus. FirestoreLiveBridge opens it in a hidden WebView2, answers its
// token requests through __liveReply, starts it with __liveStart and applies the snapshots it posts.
import { initializeApp } from "firebase/app";
import { CustomProvider, initializeAppCheck } from "firebase/app-check";
import { getAuth, signInWithCustomToken } from "firebase/auth";
import { Timestamp, collection, getFirestore, onSnapshot } from "firebase/firestore";

const firebaseConfig = {
  apiKey: "your-firebase-api-key",
  projectId: "your-firebase-project-id"
};

const pending = new Map();
let nextRequestId = 0;
let started = false;

function post(message) {
  window.chrome.webview.postMessage(message);
}

function requestToken(kind) {
  const requestId = String(++nextRequestId);
  return new Promise((resolve, reject) => {
    pending.set(requestId, { resolve, reject });
    post({ type: "token", kind, requestId });
  });
}

function encode(value) {
  if (value === null || value === undefined) return { nullValue: null };
  if (typeof value === "string") return { stringValue: value };
  if (typeof value === "boolean") return { booleanValue: value };
  if (typeof value === "number") return Number.isInteger(value) ? { integerValue: String(value) } : { doubleValue: value };
  if (value instanceof Timestamp) return { timestampValue: value.toDate().toISOString() };
  if (Array.isArray(value)) return { arrayValue: { values: value.map(encode) } };
  return { mapValue: { fields: encodeFields(value) } };
}

function encodeFields(data) {
  return Object.fromEntries(Object.entries(data).map(([key, value]) => [key, encode(value)]));
}

window.__liveReply = (requestId, value, error, expiresAtMs) => {
  const request = pending.get(requestId);
  if (!request) return;
  pending.delete(requestId);
  if (error) request.reject(new Error(error));
  else request.resolve({ value, expiresAtMs });
};

window.__liveStart = async (groupId) => {
  if (started) return;
  started = true;
  try {
    const app = initializeApp(firebaseConfig);
    initializeAppCheck(app, {
      provider: new CustomProvider({
        getToken: async () => {
          const { value, expiresAtMs } = await requestToken("appcheck");
          return { token: value, expireTimeMillis: expiresAtMs };
        }
      }),
      isTokenAutoRefreshEnabled: true
    });
    const custom = await requestToken("custom");
    await signInWithCustomToken(getAuth(app), custom.value);
    onSnapshot(
      collection(getFirestore(app), "syncGroups", groupId, "reminders"),
      { includeMetadataChanges: true },
      (snapshot) => snapshot.metadata.fromCache || post({
        type: "snapshot",
        groupId,
        documents: snapshot.docs.map((doc) => ({ syncId: doc.id, fields: encodeFields(doc.data()) }))
      }),
      (error) => post(error.code === "permission-denied" ? { type: "membershipMissing", groupId } : { type: "error" }));
  } catch {
    post({ type: "error" });
  }
};

post({ type: "ready" });
