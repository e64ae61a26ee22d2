/*
 * Describes a paged bookmark response: BookmarkResult adds a Bookmark_List to the Control data it
 * inherits from BaseResult, and that list holds Bookmark_Item entries together with the ini,
 * resultados_pagina and hayMas paging values.
 */
using System.Collections.Generic;
using CyvoVik.XForms.Data.Interfaces.Common.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CyvoVik.XForms.Data.Interfaces.Bookmark
{
	public class BookmarkResult : BaseResult
	{
		public Bookmark_List Lista_Entidades{ get; set;}
	}

		public class Bookmark_List
		{
			public List<Bookmark_Item> Entidad {get; set;}

			public int ini { get; set; } 

			public int resultados_pagina { get; set; }

			public int hayMas { get; set; }
		}

			public class Bookmark_Item 
			{
				public string Id_Favorito {get;set;}
				public string NIF {get;set;}
				public string Razon_Social {get;set;}
			}
}
