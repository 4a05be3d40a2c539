// Stand-in del servicio REST OTC: GET /api/otc responde {"codigo_otc":"NNNNNN"}; los caracteres 15 a 20 son el código,
// como lo lee el cliente. Un código nuevo al azar cada vez que cambia el minuto, el mismo hasta entonces.
using System;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

var app = WebApplication.Create(args);
object bloqueo = new object();
long minuto = -1;
string codigo = "";

app.MapGet("/api/otc", () =>
{
	lock (bloqueo)
	{
		long ahora = DateTime.UtcNow.Ticks / TimeSpan.TicksPerMinute;
		if (ahora != minuto)
		{
			minuto = ahora;
			codigo = Random.Shared.Next(1000000).ToString("D6");
		}
		return Results.Json(new { codigo_otc = codigo });
	}
});

app.Run();
