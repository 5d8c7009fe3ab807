/*
 * Applies a GAF object state to its Unity object. Translation and z-order become the local
 * position, and the 2x2 values a, b, c, d are baked into the mesh vertices. The constructor stores
 * the mesh's vertices once, so each update transforms these untouched vertices instead of
 * compounding earlier changes. Each part is recomputed only on refresh or when its fields differ
 * from currentState, and updateObjectState then copies them across.
 */
using UnityEngine;

public class GAFTransform : GAFAnimationObjectComponent
{
    private Vector3[] m_Vertices;
	public GAFTransform (GAFAnimationObject _Object) : base(_Object)
    {
        m_Vertices = _Object.filter.sharedMesh.vertices;
    }

    public override void updateToState (GAFObjectStateData _State, bool _Refresh)
    {
        // Rotation and scale stay at identity because the matrix is applied to the vertices
        // instead.
        animationObject.transform.localRotation = Quaternion.identity;
        animationObject.transform.localScale = Vector3.one;

        if (_Refresh || currentState.tX != _State.tX || currentState.tY != _State.tY || currentState.zOrder != _State.zOrder)
        {
            // With pixelsPerUnit 100 and scale 1 this is 100, so a tX of 250 gives an x of 2.5. Y
            // is negated, and z is negated so that a higher zOrder gets a smaller z.
            float scale = movieClip.settings.pixelsPerUnit / movieClip.settings.scale;

            animationObject.transform.localPosition = new Vector3(_State.tX / scale,
                                                                  -_State.tY / scale, 
                                                                  (-_State.zOrder) / scale);
        }

        if (_Refresh ||
            currentState.a != _State.a ||
            currentState.b != _State.b ||
            currentState.c != _State.c ||
            currentState.d != _State.d)
        {
            Matrix4x4 m = Matrix4x4.identity;
            m[0, 0] = _State.a;
            m[0, 1] = -_State.c;
            m[1, 0] = -_State.b;
            m[1, 1] = _State.d;
	
            Vector3[] vTranformed = new Vector3[m_Vertices.Length];

            for (int i = 0; i < vTranformed.Length; ++i)
            {
                vTranformed[i] = m * (Vector4)m_Vertices[i];
            }

            if( animationObject.filter.sharedMesh != null )
            {
                animationObject.filter.sharedMesh.vertices = vTranformed;
                animationObject.filter.sharedMesh.RecalculateBounds();
            }
        }

        updateObjectState(_State);
    }

    private void updateObjectState (GAFObjectStateData _State)
    {
        currentState.tX = _State.tX;
        currentState.tY = _State.tY;
        currentState.zOrder = _State.zOrder;
        currentState.a = _State.a;
        currentState.b = _State.b;
        currentState.c = _State.c;
        currentState.d = _State.d;
    }
}
