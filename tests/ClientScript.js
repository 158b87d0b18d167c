// Clicks through the generator page in headless Chromium as a user does and prints what it showed, as JSON.
const puppeteer = require('puppeteer-core');
(async () => {
  const browser = await puppeteer.launch({ executablePath: '/usr/bin/chromium', headless: 'new', args: ['--no-sandbox',
    '--disable-gpu', '--disable-quic', '--no-first-run', '--disable-background-networking', '--disable-component-update', '--disable-sync'] });
  const page = await browser.newPage(), seen = {};
  const nav = fn => Promise.all([page.waitForNavigation(), fn()]);
  const click = text => nav(() => page.evaluate(t => [...document.querySelectorAll('a,input[type=button],input[type=submit],button')]
    .find(e => (e.value || e.textContent).trim() == t).click(), text));
  const idOf = label => page.evaluate(l => [...document.querySelectorAll('label')].find(x => x.textContent.startsWith(l + ' ')).htmlFor, label);
  const type = async (label, value, navigates) => {
    await page.click('[id="' + await idOf(label) + '"]', { clickCount: 3 });
    await page.keyboard.type(value);
    await (navigates ? nav(() => page.keyboard.press('Tab')) : page.keyboard.press('Tab'));
  };
  const info = () => page.$eval('#infoWin', e => e.style.display == 'none' ? '' : e.innerText);
  await page.goto(process.argv[2]);
  seen.titleId = await idOf('Tytuł projektu');
  await click('Sprawdź');
  seen.errors = await info();
  seen.focus = await page.evaluate(() => document.activeElement.id);
  await click('Beneficjent');
  await page.click('[id="' + await idOf('Projekt realizowany w partnerstwie') + '"]');
  await click('Zapisz XML');
  seen.question = await page.$('#PanelPartnerzyBrakDanych') != null;
  await nav(() => page.click('#btnPartnerzyRezygnuj'));
  await type('Nazwa beneficjenta', 'Fundacja');
  await type('NIP', '526-025-09-95');
  await click('Strona tytułowa');
  await type('Tytuł projektu', 'Szkolenia');
  await click('Informacje o projekcie');
  await type('Data rozpoczęcia', '01.03.2021', true);
  await type('Data zakończenia', '30.06.2023', true);
  await click('Harmonogram realizacji projektu');
  await (await page.$$('input.Okres'))[4].click();
  await click('Sprawdź');
  seen.clean = await info();
  await click('Harmonogram realizacji projektu');
  seen.ticked = await page.$$eval('input.Okres', b => b.filter(x => x.checked).length);
  // a price of 12 is saved as it is; opened again, the fix question's TAK writes it as 12.00
  await click('Szczegółowy budżet projektu');
  await type('Cena jednostkowa', '12');
  await click('Zapisz XML');
  const zip = await page.evaluate(async () => Array.from(new Uint8Array(await (await fetch(document.querySelector('#PanelInfo a[href$=zip_pokl]').href)).arrayBuffer())));
  const file = require('os').tmpdir() + '/wniosek-' + process.pid + '.zip_pokl';
  require('fs').writeFileSync(file, Buffer.from(zip));
  // answered at once after opening (a multipart post) and from the section that shows the price
  for (const where of ['opened', 'budget']) {
    await click('Otwórz');
    await (await page.$('input[type=file]')).uploadFile(file);
    await nav(() => page.click('#btnWyslij'));
    if (where == 'budget') await click('Szczegółowy budżet projektu');
    seen['question_' + where] = await page.$eval('#PanelInfo', e => e.innerText);
    await click('TAK');
    seen['after_' + where] = await page.$eval('#PanelInfo', e => e.innerText).catch(() => '');
    if (where == 'opened') await click('Szczegółowy budżet projektu');
    seen['fixed_' + where] = await page.$eval('[id="' + await idOf('Cena jednostkowa') + '"]', e => e.value);
  }
  console.log(JSON.stringify(seen));
  await browser.close();
})();
