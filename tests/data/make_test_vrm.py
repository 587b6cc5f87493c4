# Writes avatar.vrm: a tiny VRM 0.x test avatar (GLB, no geometry): a humanoid skeleton, one mesh with
# named morph targets, blend shape groups, first person settings and one spring bone group.
import json, os, struct

B = []  # (name, parent, Unity-space T-pose position in metres, facing +Z)
def chain(parent, *bones):
    for n, x, y, z in bones:
        B.append((n, parent, (x, y, z)))
        parent = n

chain("Root", ("hips", 0, .95, 0), ("spine", 0, 1.05, 0), ("chest", 0, 1.18, 0), ("upperChest", 0, 1.3, 0), ("neck", 0, 1.42, 0), ("head", 0, 1.5, 0))
B += [("leftEye", "head", (-.03, 1.58, .07)), ("rightEye", "head", (.03, 1.58, .07))]
for s, m in (("left", -1), ("right", 1)):
    chain("upperChest", *[(s + n, m * x, 1.38, 0) for n, x in (("Shoulder", .04), ("UpperArm", .16), ("LowerArm", .42), ("Hand", .66))])
    chain("hips", *[(s + n, m * .09, y, z) for n, y, z in (("UpperLeg", .9, 0), ("LowerLeg", .5, 0), ("Foot", .08, 0), ("Toes", .02, .12))])
    for f, z, x in (("Thumb", .03, .69), ("Index", .025, .75), ("Middle", .005, .755), ("Ring", -.015, .75), ("Little", -.035, .74)):
        t = f == "Thumb"
        chain(s + "Hand", *[(s + f + p, m * (x + .03 * k), 1.37 if t else 1.38, z + .015 * k * t) for k, p in enumerate(("Proximal", "Intermediate", "Distal"))])
chain("head", ("HairRoot", 0, 1.65, -.05), ("HairTip", 0, 1.55, -.12))

pos = dict([("Root", (0, 0, 0))] + [(n, p) for n, _, p in B])
idx = {n: i for i, n in enumerate(["Root", "Body"] + [n for n, _, _ in B])}
nodes = [{"name": "Root", "children": [idx["hips"]]}, {"name": "Body", "mesh": 0}]
for n, a, p in B:  # glTF is right-handed: z is reversed
    nodes.append({"name": n, "translation": [round(p[0] - pos[a][0], 4), round(p[1] - pos[a][1], 4), round(pos[a][2] - p[2], 4)]})
    kids = [idx[c] for c, q, _ in B if q == n]
    if kids:
        nodes[-1]["children"] = kids

morphs = ["Fcl_MTH_" + v for v in "AIUEO"] + ["Fcl_EYE_Close", "Fcl_ALL_Joy"]
groups = [(v.upper(), v) for v in "aiueo"] + [("Blink", "blink"), ("Smile", "unknown")]  # group i binds morph i
vrm = {"specVersion": "0.0", "meta": {"title": "Test Avatar", "author": "tests"},
       "humanoid": {"humanBones": [{"bone": n, "node": idx[n]} for n, _, _ in B[:-2]]},
       "firstPerson": {"firstPersonBone": idx["head"], "firstPersonBoneOffset": {"x": 0, "y": .06, "z": 0},
                       "meshAnnotations": [{"mesh": 0, "firstPersonFlag": "Auto"}], "lookAtTypeName": "Bone"},
       "blendShapeMaster": {"blendShapeGroups": [{"name": n, "presetName": p, "binds": [{"mesh": 0, "index": i, "weight": 100}]}
                                                 for i, (n, p) in enumerate(groups)]},
       "secondaryAnimation": {"boneGroups": [{"comment": "hair", "bones": [idx["HairRoot"]]}]}}
gltf = {"asset": {"version": "2.0", "generator": "make_test_vrm"}, "scene": 0, "scenes": [{"nodes": [0, 1]}], "nodes": nodes,
        "meshes": [{"name": "Body", "primitives": [{"attributes": {}, "targets": [{}] * 7}], "extras": {"targetNames": morphs}}],
        "extensionsUsed": ["VRM"], "extensions": {"VRM": vrm}}

text = json.dumps(gltf, separators=(",", ":")).encode()
text += b" " * (-len(text) % 4)
with open(os.path.join(os.path.dirname(os.path.abspath(__file__)), "avatar.vrm"), "wb") as f:
    f.write(struct.pack("<4sIII4s", b"glTF", 2, 20 + len(text), len(text), b"JSON") + text)
