// Stand-in for the Unity engine (UnityEngine): Material, Shader and Texture. Nothing is drawn; a
// material keeps its shader and the property values set on it. Shader.Find gives the shader of
// that name (one object per name).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		internal Shader m_Shader;
		internal Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		internal Texture m_MainTexture;

		internal Material()
		{
			m_Shader = Shader.Find("Diffuse");
		}

		public Shader shader
		{
			get { return m_Shader; }
			set { m_Shader = value; }
		}

		public Texture mainTexture
		{
			get { return m_MainTexture; }
			set { m_MainTexture = value; }
		}

		public void SetColor(string propertyName, Color color)
		{
			m_Colors[propertyName] = color;
		}

		// The shaders' property lists are not here: a material has the two that Unity's common
		// built-in shaders declare (_Color, _MainTex) and any property set on it.
		public bool HasProperty(string propertyName)
		{
			return propertyName == "_Color" || propertyName == "_MainTex" || m_Colors.ContainsKey(propertyName);
		}
	}

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

		Shader()
		{
		}

		public static Shader Find(string name)
		{
			Shader shader;
			if (!s_Shaders.TryGetValue(name, out shader))
			{
				shader = new Shader();
				shader.name = name;
				s_Shaders[name] = shader;
			}
			return shader;
		}
	}

	// A texture that no file describes has a small nominal size.
	public class Texture : Object
	{
		internal int m_Width = 64;
		internal int m_Height = 64;

		public int width
		{
			get { return m_Width; }
		}

		public int height
		{
			get { return m_Height; }
		}
	}

	public sealed class Texture2D : Texture
	{
	}
}
