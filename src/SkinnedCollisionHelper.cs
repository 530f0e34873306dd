/*
 * Keeps a MeshCollider in step with the current pose of a skinned mesh. AddCollisionMesh files
 * every vertex under each bone that influences it, stored in that bone's bind-pose space with its
 * weight, and then calls UpdateCashedCollisionMesh. The update rebuilds the collider mesh by
 * blending each bone's current transform of those stored points. AddCollisionMesh must run first
 * because the update reads the lists and renderer it stores; call the update again whenever the
 * pose changes.
 */
using System.Collections;
using UnityEngine;

///
/// AddCollisionMesh(gameObject) adds static collision mesh based
/// on skinned state and UpdateCashedCollisionMesh(gameObject) updates it.
/// 

public class SkinnedCollisionHelper
{
    /// <summary>
    /// One bone's influence on one vertex: the vertex index, its position in bone space and the
    /// weight.
    /// </summary>
    private class CVertexWeight
    {
        public int index = 0;
        public Vector3 localPosition = new Vector3();
        public float weight = 0f;

        public CVertexWeight(int i, Vector3 p, float w)
        {
            index = i;
            localPosition = p;
            weight = w;
        }
    }

    private class CWeightList
    {
        public Transform transform = null;
        /// <summary>
        /// Holds CVertexWeight entries for this bone.
        /// </summary>
        public ArrayList weights = null;

        public CWeightList()
        {
            weights = new ArrayList();
        }
    }

    /// <summary>
    /// Indexed the same way as skinnedMeshRenderer.bones.
    /// </summary>
    private CWeightList[] nodeWeights = null;
    private SkinnedMeshRenderer skinnedMeshRenderer = null;
    private MeshCollider meshCollider = null;

    public MeshCollider AddCollisionMesh(GameObject gameObject)
    {
        skinnedMeshRenderer = gameObject.GetComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
        // Each call adds another collider component.
        meshCollider = gameObject.AddComponent(typeof(MeshCollider)) as MeshCollider;

        if (meshCollider != null && skinnedMeshRenderer != null)
        {
            // Add list of weighs for nodes
            Vector3[] vertices = skinnedMeshRenderer.sharedMesh.vertices;
            Matrix4x4[] bindPoses = skinnedMeshRenderer.sharedMesh.bindposes;
            BoneWeight[] boneWeights = skinnedMeshRenderer.sharedMesh.boneWeights;

            nodeWeights = new CWeightList[skinnedMeshRenderer.bones.Length];
            for (int i = 0; i < skinnedMeshRenderer.bones.Length; i++)
            {
                nodeWeights[i] = new CWeightList();
                nodeWeights[i].transform = skinnedMeshRenderer.bones[i];
            }

            // Calculate new per nodes weights
            for (int i = 0; i < vertices.Length; i++)
            {
                // Four influences per vertex; zero weights are skipped so a bone's list holds only
                // vertices it moves.
                BoneWeight w = boneWeights[i];

                // Setup vertex weigts per transform
                if (w.weight0 != 0)
                {
                    // The bind pose maps mesh-space positions into the bone's local space at bind
                    // time.
                    Vector3 localPos = bindPoses[w.boneIndex0].MultiplyPoint3x4(vertices[i]);
                    nodeWeights[w.boneIndex0].weights.Add(new CVertexWeight(i, localPos, w.weight0));
                }
                if (w.weight1 != 0)
                {
                    Vector3 localPos = bindPoses[w.boneIndex1].MultiplyPoint3x4(vertices[i]);
                    nodeWeights[w.boneIndex1].weights.Add(new CVertexWeight(i, localPos, w.weight1));
                }
                if (w.weight2 != 0)
                {
                    Vector3 localPos = bindPoses[w.boneIndex2].MultiplyPoint3x4(vertices[i]);
                    nodeWeights[w.boneIndex2].weights.Add(new CVertexWeight(i, localPos, w.weight2));
                }
                if (w.weight3 != 0)
                {
                    Vector3 localPos = bindPoses[w.boneIndex3].MultiplyPoint3x4(vertices[i]);
                    nodeWeights[w.boneIndex3].weights.Add(new CVertexWeight(i, localPos, w.weight3));
                }
            }
            UpdateCashedCollisionMesh(gameObject);
        }
        else
        {
            Debug.LogError("[SkinnedCollisionHelper] " + gameObject.name + " is missing SkinnedMeshRenderer or MeshCollider!");
        }

        return meshCollider;
    }

    public void UpdateCashedCollisionMesh(GameObject gameObject)
    {
        // Setup new mesh from updated node transforms
        Mesh collisionMesh = new Mesh();

        // Starts from zero so the weighted world positions can be summed per vertex.
        Vector3[] newVertices = new Vector3[skinnedMeshRenderer.sharedMesh.vertices.Length];
        foreach (CWeightList nw in nodeWeights)
        {
            foreach (CVertexWeight vw in nw.weights)
            {
                // Linear blend: a vertex weighted 0.75 and 0.25 ends up at 0.75 * A + 0.25 * B,
                // where A and B are its positions carried by each bone.
                newVertices[vw.index] += nw.transform.localToWorldMatrix.MultiplyPoint3x4(vw.localPosition) * vw.weight;
            }
        }

        // Transform world vetices to local
        for (int i = 0; i < newVertices.Length; i++)
        {
            // The collider mesh is in the object's local space, so the world positions are brought
            // back.
            newVertices[i] = gameObject.transform.InverseTransformPoint(newVertices[i]);
        }

        collisionMesh.vertices = newVertices;
        collisionMesh.uv = skinnedMeshRenderer.sharedMesh.uv;
        collisionMesh.triangles = skinnedMeshRenderer.sharedMesh.triangles;
        collisionMesh.RecalculateBounds();
        // A new Mesh is built on every update, and the one it replaces is destroyed.
        collisionMesh.MarkDynamic();

        if (meshCollider.sharedMesh != null) Object.Destroy(meshCollider.sharedMesh);
        meshCollider.sharedMesh = collisionMesh;
    }
}
