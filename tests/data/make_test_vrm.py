# Writes avatar.vrm: a tiny VRM 0.x test avatar (GLB) with a humanoid skeleton, one mesh with named
# morph targets, blend shape groups, first person settings and one spring bone group.
import json, os, struct

# Unity-space T-pose positions (metres, facing +Z) of the bones, with their parents.
B = [("hips", "Root", (0, .95, 0)), ("spine", "hips", (0, 1.05, 0)), ("chest", "spine", (0, 1.18, 0)),
     ("upperChest", "chest", (0, 1.3, 0)), ("neck", "upperChest", (0, 1.42, 0)), ("head", "neck", (0, 1.5, 0)),
     ("leftEye", "head", (-.03, 1.58, .07)), ("rightEye", "head", (.03, 1.58, .07))]
for s, m in (("left", -1), ("right", 1)):
    B += [(s + "Shoulder", "upperChest", (m * .04, 1.38, 0)), (s + "UpperArm", s + "Shoulder", (m * .16, 1.38, 0)),
          (s + "LowerArm", s + "UpperArm", (m * .42, 1.38, 0)), (s + "Hand", s + "LowerArm", (m * .66, 1.38, 0)),
          (s + "UpperLeg", "hips", (m * .09, .9, 0)), (s + "LowerLeg", s + "UpperLeg", (m * .09, .5, 0)),
          (s + "Foot", s + "LowerLeg", (m * .09, .08, 0)), (s + "Toes", s + "Foot", (m * .09, .02, .12))]
    for f, z, x0 in (("Thumb", .03, .69), ("Index", .025, .75), ("Middle", .005, .755), ("Ring", -.015, .75), ("Little", -.035, .74)):
        parent = s + "Hand"
        for k, part in enumerate(("Proximal", "Intermediate", "Distal")):
            B.append((s + f + part, parent, (m * (x0 + .03 * k), 1.37 if f == "Thumb" else 1.38, z + (.015 * k if f == "Thumb" else 0))))
            parent = s + f + part
extra = [("Root", None, (0, 0, 0)), ("HairRoot", "head", (0, 1.65, -.05)), ("HairTip", "HairRoot", (0, 1.55, -.12))]
world = {n: p for n, _, p in extra + B}
names = ["Root", "Body"] + [n for n, _, _ in B] + ["HairRoot", "HairTip"]
parents = dict((n, p) for n, p, _ in extra + B)
idx = {n: i for i, n in enumerate(names)}
nodes = []
for n in names:
    node = {"name": n}
    if n == "Body":
        node["mesh"] = 0
    else:
        p = world[parents[n]] if parents[n] else (0, 0, 0)
        node["translation"] = [round(world[n][0] - p[0], 4), round(world[n][1] - p[1], 4), -round(world[n][2] - p[2], 4)]
    kids = [idx[c] for c in names if parents.get(c) == n]
    if kids:
        node["children"] = kids
    nodes.append(node)

# One triangle, indices, and one shared morph delta (moves the first vertex up by 1 cm).
morphs = ["Fcl_MTH_A", "Fcl_MTH_I", "Fcl_MTH_U", "Fcl_MTH_E", "Fcl_MTH_O", "Fcl_EYE_Close", "Fcl_ALL_Joy"]
binary = struct.pack("<9f", 0, 1.5, 0, .1, 1.5, 0, 0, 1.6, 0) + struct.pack("<3H2x", 0, 1, 2) + struct.pack("<9f", 0, .01, 0, 0, 0, 0, 0, 0, 0)
views = [{"buffer": 0, "byteOffset": 0, "byteLength": 36}, {"buffer": 0, "byteOffset": 36, "byteLength": 6},
         {"buffer": 0, "byteOffset": 44, "byteLength": 36}]
accessors = [{"bufferView": 0, "componentType": 5126, "count": 3, "type": "VEC3", "min": [0, 1.5, 0], "max": [.1, 1.6, 0]},
             {"bufferView": 1, "componentType": 5123, "count": 3, "type": "SCALAR"},
             {"bufferView": 2, "componentType": 5126, "count": 3, "type": "VEC3", "min": [0, 0, 0], "max": [0, .01, 0]}]
prim = {"attributes": {"POSITION": 0}, "indices": 1, "targets": [{"POSITION": 2}] * len(morphs), "extras": {"targetNames": morphs}}

def group(name, preset, shape):
    return {"name": name, "presetName": preset, "binds": [{"mesh": 0, "index": morphs.index(shape), "weight": 100}],
            "materialValues": [], "isBinary": False}

vrm = {"specVersion": "0.0", "exporterVersion": "make_test_vrm",
       "meta": {"title": "Test Avatar", "version": "1", "author": "tests", "allowedUserName": "Everyone",
                "violentUssageName": "Disallow", "sexualUssageName": "Disallow", "commercialUssageName": "Allow", "licenseName": "CC0"},
       "humanoid": {"humanBones": [{"bone": n, "node": idx[n], "useDefaultValues": True} for n, _, _ in B],
                    "armStretch": .05, "legStretch": .05, "upperArmTwist": .5, "lowerArmTwist": .5,
                    "upperLegTwist": .5, "lowerLegTwist": .5, "feetSpacing": 0, "hasTranslationDoF": False},
       "firstPerson": {"firstPersonBone": idx["head"], "firstPersonBoneOffset": {"x": 0, "y": .06, "z": 0},
                       "meshAnnotations": [{"mesh": 0, "firstPersonFlag": "Auto"}], "lookAtTypeName": "Bone"},
       "blendShapeMaster": {"blendShapeGroups": [group(p.upper(), p, "Fcl_MTH_" + p.upper()) for p in "aiueo"]
                            + [group("Blink", "blink", "Fcl_EYE_Close"), group("Smile", "unknown", "Fcl_ALL_Joy")]},
       "secondaryAnimation": {"boneGroups": [{"comment": "hair", "stiffiness": 1, "gravityPower": 0, "gravityDir": {"x": 0, "y": -1, "z": 0},
                                              "dragForce": .4, "center": -1, "hitRadius": .02, "bones": [idx["HairRoot"]], "colliderGroups": []}],
                              "colliderGroups": []}}
gltf = {"asset": {"version": "2.0", "generator": "make_test_vrm"}, "scene": 0,
        "scenes": [{"nodes": [idx["Root"], idx["Body"]]}], "nodes": nodes,
        "meshes": [{"name": "Body", "primitives": [prim], "extras": {"targetNames": morphs}}],
        "accessors": accessors, "bufferViews": views, "buffers": [{"byteLength": len(binary)}],
        "extensionsUsed": ["VRM"], "extensions": {"VRM": vrm}}

text = json.dumps(gltf, separators=(",", ":")).encode()
text += b" " * (-len(text) % 4)
binary += b"\0" * (-len(binary) % 4)
out = struct.pack("<4sII", b"glTF", 2, 12 + 8 + len(text) + 8 + len(binary))
out += struct.pack("<I4s", len(text), b"JSON") + text + struct.pack("<I4s", len(binary), b"BIN\0") + binary
with open(os.path.join(os.path.dirname(os.path.abspath(__file__)), "avatar.vrm"), "wb") as f:
    f.write(out)
