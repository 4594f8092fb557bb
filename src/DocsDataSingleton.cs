using UnityEngine;

namespace DocsPin {
	/// <summary>
	/// Self-typed base so instance returns the concrete subclass; the first found or awakened
	/// instance wins.
	/// </summary>
	public abstract class DocsDataSingleton<T> : DocsData where T : DocsDataSingleton<T>
	{
		private static T _instance = default(T);

		public static  T instance
		{
            get
            {
				if(_instance == null)
				{
					// 싱글톤 인스턴스를 찾아본다.
					_instance = FindObjectOfType(typeof(T)) as T;
					if(_instance == null)
					{
						Debug.LogError("Problem during the creation of " + typeof(T));
						return default(T);
					}

					_instance.Init();
				}

				return _instance;
			}
		}

		void Awake()
		{
			// A later duplicate does not replace the first instance and is not initialized.
			if(_instance == null) {
				_instance = this as T;
				_instance.Init();
			}
		}

		/// <summary> 싱글톤을 초기호 해주는 함수. </summary>
		public virtual void Init () {
		}

		/// <summary> 프로그램이 종료할 때 파괴됨을 알려주기 위한 함수. </summary>
		void OnApplicationQuit()
		{
			// Clears the static reference so a later play session in the editor does not keep a
			// destroyed object.
			_instance = default(T);
		}
	}
}
