using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace com.branevia.net {
	/// <summary>
	/// Runs its nodes one after another: the next node starts only after the current one reports
	/// GC.
	/// </summary>
	public class QueueLoader {
		public delegate void OnCompleteDelegate();
		
		/* ============ */
		/* = VARIÁVEL = */
		/* ============ */
		private Queue<ConnectionNode> _nodes = new Queue<ConnectionNode>();
		/// <summary>
		/// Running loaders are kept here so the static Update can drive them every frame.
		/// </summary>
		private static List<QueueLoader> list = new List<QueueLoader>();
		
		private bool _isRun = false;
		private ConnectionNode _current;
		private int _connectionsNum = 0;
		private int _connectionProcessed = 0;
		
		public OnCompleteDelegate OnComplete;
		public bool IsRun { get { return _isRun; } }
		public int ConnectionsNum { get { return _connectionsNum; } }
		public int ConnectionProcessed { get { return _connectionProcessed; } }

		public QueueLoader () { }
		
		/* ============= */
		/* = ADICIONAR = */
		/* ============= */
		public void Add(ConnectionNode node) {
			_nodes.Enqueue(node);
			// Counts every node ever added; RemoveAll does not lower it, so ConnectionsNum can
			// exceed ConnectionProcessed.
			_connectionsNum++;
		}
		
		public void RemoveAll() {
			_nodes.Clear();
		}
		
		/* =========== */
		/* = INICIAR = */
		/* =========== */
		public void Start() {
			_isRun = true;
			// Start also advances the queue and is called again by Refresh whenever the current
			// node finishes.
			if (!list.Contains(this)) list.Add(this);
			
			if (_nodes.Count > 0) {
				_current = _nodes.Dequeue();
				_current.StartConnection();
				_connectionProcessed++;
			}
			else {
				// With an empty queue OnComplete fires right away, including when Start runs on a
				// loader that has no nodes; the loader stops first, so the handler may start it again.
				_isRun = false;
				if (OnComplete != null) OnComplete.Invoke();
			}
		}
		
		/* ============ */
		/* = PARAR    = */
		/* ============ */
		public void Stop() {
			_isRun = false;
		}
		
		/* ============ */
		/* = UPDATE   = */
		/* ============ */
		public static void Update() {
			for (int i = 0; i < list.Count; i++) {
				list[i].Refresh();
				// Stepping i back lets the loader that moves into slot i run this frame too.
				if (!list[i].IsRun) list.RemoveAt(i--);
			}
		}
		public void Refresh() {
			if (_isRun) {
				_current.Update();
				// Restarting here dequeues the next node or completes the loader.
				if (_current.GC) { Start(); }
			}	
		}
		
		/* ============= */
		/* = RESULTADO = */
		/* ============= */
		public bool HasConnectionToProcess() { return IsRun; }
	}
}
