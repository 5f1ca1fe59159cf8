/*
 * Create and Destroy switch the node's active flag and states.create, and OnStart runs once
 * through EnsureStarted, whichever of the engine's Start or Create comes first. Pause and Resume
 * pair on pause.state: they pause and restart DOTween tweens whose target is the node, and save
 * and restore its Rigidbody's kinematic flag. Transform helpers read and write local values.
 * Colour calls go to a SpriteRenderer, else the renderer's material, else a colour field kept on
 * the node.
 */
using DG.Tweening;
using UnityEngine;

namespace QuaroRio
{
    public class NodeStates
    {
        /// <summary>True between Create and Destroy.</summary>
        public bool create;
    }

    public class NodePause
    {
        public bool state;
    }

    public struct NodeComponents
    {
        public Rigidbody rigidBody;
        public MeshRenderer meshRenderer;
    }

    /// <summary>
    /// A scene object the game creates, destroys (back to its pool), moves, colours and tweens.
    /// Positions, rotations and scales are local (relative to the parent), as the engine's
    /// localPosition. The colour is the SpriteRenderer's, else the renderer material's, else the
    /// node's own (for objects without a renderer, such as texts and buttons).
    /// </summary>
    public class Node : Tweener
    {
        /// <summary>
        /// Both are class instances held by reference; Controller.IsPause reads pause.state and
        /// Elements.GetCreated reads states.create.
        /// </summary>
        [System.NonSerialized] public NodeStates states = new NodeStates();
        [System.NonSerialized] public NodePause pause = new NodePause();

        /// <summary>
        /// Guards OnStart so it runs at most once per node.
        /// </summary>
        [System.NonSerialized] bool started;
        [System.NonSerialized] Color ownColor = UnityEngine.Color.white;
        /// <summary>
        /// The body's kinematic flag as it was before Pause forced it on. A body already kinematic,
        /// such as the ball, stays kinematic after Resume.
        /// </summary>
        [System.NonSerialized] bool pausedKinematic;

        //--[ Life ]-->>

        void Start()
        {
            // If Create already ran OnStart, this call does nothing.
            EnsureStarted();
        }

        void EnsureStarted()
        {
            if (started) return;
            started = true;
            OnStart();
        }

        protected virtual void OnStart() { }

        protected virtual void OnCreate() { }

        protected virtual void OnDestroy() { }

        protected virtual void Update() { }

        protected virtual void LateUpdate() { }

        protected virtual void OnBecameVisible() { }

        protected virtual void OnBecameInvisible() { }

        /// <summary>Shows the node (OnStart runs first, once) and calls OnCreate.</summary>
        public Node Create(bool active = true)
        {
            // Create(false) still marks the node created, only hidden.
            gameObject.SetActive(active);
            // The engine would call Start only later, so OnStart runs here, before OnCreate.
            EnsureStarted();
            states.create = true;
            OnCreate();
            return this;
        }

        /// <summary>Stops its tweens, hides it and frees it for its pool (OnDestroy when it was created).</summary>
        public void Destroy(bool hide = true)
        {
            // Tweens stop and the object hides even on a node never created; OnDestroy runs once
            // per Create, and a second Destroy only hides.
            StopTweens();
            if (hide) gameObject.SetActive(false);
            if (!states.create) return;
            states.create = false;
            OnDestroy();
        }

        /// <summary>Pauses its tweens and holds its Rigidbody still (kinematic) until Resume.</summary>
        public virtual void Pause()
        {
            if (pause.state) return;
            pause.state = true;
            // Pauses the tweens whose target is this node, the same tweens Resume restarts with
            // DOTween.Play.
            DOTween.Pause(this);
            var body = GetComponent<Rigidbody>();
            if (body)
            {
                // Saved before it is forced on, so Resume can put back the body's own setting.
                pausedKinematic = body.isKinematic;
                body.isKinematic = true;
            }
        }

        public virtual void Resume()
        {
            if (!pause.state) return;
            pause.state = false;
            DOTween.Play(this);
            var body = GetComponent<Rigidbody>();
            if (body) body.isKinematic = pausedKinematic;
        }

        //--[ Transform ]-->>

        public void SetPosition(double x, double y)
        {
            // This overload keeps the current z.
            transform.localPosition = new Vector3((float)x, (float)y, transform.localPosition.z);
        }

        public void SetPosition(float x, float y, float z)
        {
            transform.localPosition = new Vector3(x, y, z);
        }

        public void SetPosition(Vector3 position)
        {
            transform.localPosition = position;
        }

        public void SetPositionX(float x)
        {
            // localPosition returns a copy, so the changed copy must be assigned back; the other
            // single-axis setters work the same way.
            var p = transform.localPosition; p.x = x; transform.localPosition = p;
        }

        public void SetPositionY(float y)
        {
            var p = transform.localPosition; p.y = y; transform.localPosition = p;
        }

        public void SetPositionZ(float z)
        {
            var p = transform.localPosition; p.z = z; transform.localPosition = p;
        }

        public float GetPositionX() { return transform.localPosition.x; }

        public float GetPositionY() { return transform.localPosition.y; }

        public float GetPositionZ() { return transform.localPosition.z; }

        /// <summary>Local Euler angles in degrees.</summary>
        public Vector3 GetRotation() { return transform.localEulerAngles; }

        public void SetRotation(Vector3 rotation) { transform.localEulerAngles = rotation; }

        public void SetRotationY(float y)
        {
            var r = transform.localEulerAngles; r.y = y; transform.localEulerAngles = r;
        }

        public void SetScale(float scale) { transform.localScale = new Vector3(scale, scale, scale); }

        /// <summary>Null puts it at the root; worldPositionStays as the engine's SetParent.</summary>
        public void SetParent(Node node, bool worldPositionStays)
        {
            transform.SetParent(node ? node.transform : null, worldPositionStays);
        }

        //--[ Colour ]-->>

        public Color GetColor()
        {
            var renderer = GetComponent<Renderer>();
            // SpriteRenderer is checked first because it is also a Renderer.
            if (renderer is SpriteRenderer sprite) return sprite.color;
            // material, not sharedMaterial, gives this renderer its own material instance, so
            // other objects that share the original material keep their colour.
            if (renderer) return renderer.material.color;
            return ownColor;
        }

        public Color GetColor(string property)
        {
            var renderer = GetComponent<Renderer>();
            // No sprite case here: a SpriteRenderer's material property is read, not its colour.
            return renderer ? renderer.material.GetColor(property) : ownColor;
        }

        public void SetColor(Color color)
        {
            var renderer = GetComponent<Renderer>();
            if (renderer is SpriteRenderer sprite) sprite.color = color;
            else if (renderer) renderer.material.color = color;
            else ownColor = color;
        }

        public void SetColor(float r, float g, float b, float a) { SetColor(new Color(r, g, b, a)); }

        public void SetColor(string property, Color color)
        {
            var renderer = GetComponent<Renderer>();
            // Without a renderer the property name is ignored, so the call sets the node's single
            // own colour.
            if (renderer) renderer.material.SetColor(property, color);
            else ownColor = color;
        }

        public void SetFade(float alpha)
        {
            // Reads and writes through the same target choice; for example, alpha 0.5 on a white
            // own colour gives (1, 1, 1, 0.5).
            var c = GetColor(); c.a = alpha; SetColor(c);
        }

        public void SetSprite(Sprite sprite)
        {
            var renderer = GetComponent<SpriteRenderer>();
            if (renderer) renderer.sprite = sprite;
        }

        public void ChangeSprite(Sprite sprite) { SetSprite(sprite); }

        //--[ Physics ]-->>

        public NodeComponents GetComponents()
        {
            // Components the object lacks come back as null fields.
            return new NodeComponents { rigidBody = GetComponent<Rigidbody>(), meshRenderer = GetComponent<MeshRenderer>() };
        }

        public void ResetVelocity()
        {
            var body = GetComponent<Rigidbody>();
            // Clears only the linear velocity; angular velocity is left as it is.
            if (body) body.velocity = Vector3.zero;
        }

        public void SetGravity(bool state)
        {
            var body = GetComponent<Rigidbody>();
            if (body) body.useGravity = state;
        }
    }
}
